using Microsoft.AspNetCore.Components;
using Module.Core;
using Partage.Helpers.Extensions;

namespace Module.Sae.ClientApi;

public class TableauDeBord : ClientApiBase
{
    public TableauDeBord(HttpClient httpClient)
        : base(httpClient)
    {
    }
}
