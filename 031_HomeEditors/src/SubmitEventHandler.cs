/*
 * Declares a delegate that receives submitted data as string key-value pairs.
 */
using System;
using System.Collections.Generic;

namespace Home.Editors
{
    public delegate void SubmitEventHandler(Dictionary<String, String> data);
}
