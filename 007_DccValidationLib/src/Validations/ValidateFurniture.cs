using Home.BAR;
using Home.Core;
using Home.Model.Load;
using Home.Object;
using System;

using DccValidationLib.FileSize;
using DccValidationLib.Log;
using DccValidationLib.Heap;
using DCC = Home.Dcc.Object;
using DccValidationLib.Limits;
using DccValidationLib.Model;

namespace DccValidationLib.Validations
{
    /// <summary>
    /// Holds no checks; furniture content gets no validation of its own here.
    /// </summary>
    public class ValidateFurniture
    {
    }
}
