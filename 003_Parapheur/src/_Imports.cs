/*
 * Component class in Module.Parapheur with no rendering logic of its own. It brings many
 * namespaces into scope and receives a ResourcesHelper through Blazor dependency injection. C#
 * using directives without the global modifier apply only to the file that declares them, so these
 * imports do not reach other files.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.WebSockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.JSInterop;
using Microsoft.JSInterop.Implementation;
using MudBlazor;
using MudBlazor.Charts;
using Newtonsoft.Json;
using Partage.Composants.Boutons;
using Partage.Composants.Dialogs;
using Partage.Composants.Dialogs.Options;
using Partage.Composants.Dialogs.Options.Boutons;
using Partage.Composants.Helpers;
using Partage.Composants.Icones;
using SpanJson;
using Syncfusion.Blazor.InPlaceEditor;
using Syncfusion.Blazor.RichTextEditor;
using Syncfusion.Blazor.TreeGrid;

namespace Module.Parapheur
{
    public class _Imports : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// [Inject] also works on non-public properties. The renderer sets this property when it
        /// creates the component, and it stays null if the class is constructed directly.
        /// </summary>
        [Microsoft.AspNetCore.Components.Inject]
        ResourcesHelper ResourcesHelper { get; set; }
    }
}
