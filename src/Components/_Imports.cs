using RalvoVio.Components.Enums;
using RalvoVio.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using RalvoVio.Interface;
using System.Linq.Expressions;

namespace RalvoVio.Components;
/// <summary>
/// Holds no logic. Execute is empty, so the class only carries the using directives above.
/// </summary>
public class _Imports
{
    protected void Execute()
    {
    }
}
