using System;

using Home.BAR;
using Home.Core;
using Home.Object;
using Home.Object.Service;
using Home.Object.Templates;

namespace Home.Object
{
}
