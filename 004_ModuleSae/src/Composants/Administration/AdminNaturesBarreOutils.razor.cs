/*
 * Toolbar that sends search text to the enclosing AdminNatures page. The page stores the text and
 * passes it to the editor of the active tab.
 */
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;
using System.Threading.Tasks;

namespace Module.Sae.Composants.Administration;

public partial class AdminNaturesBarreOutils
{
    /// <summary>
    /// Must be supplied by an ancestor, or the search handler throws on null.
    /// </summary>
    [CascadingParameter]
    public AdminNatures Page { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    private async Task OnDebounceIntervalElapsed(string recherche)
    {
        Page.Recherche = recherche;
        await Page.Rechercher(recherche);
    }
}
