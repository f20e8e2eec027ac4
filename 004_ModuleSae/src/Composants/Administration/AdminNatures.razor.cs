/*
 * Holds the nature-administration page state: which of the three tabs is selected and the current
 * search text. Save and search requests from outside are routed to the editor component of the
 * selected tab. The Parapheur and Actes tabs have editors; Helios has none, so both requests
 * finish at once without doing anything.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants.Helpers;
using System.Threading.Tasks;

namespace Module.Sae.Composants.Administration;

public partial class AdminNatures
{
    public enum NatureTab
    {
        Parapheur,
        Actes,
        Helios
    }

    private NatureTab selectedTab;
    /// <summary>
    /// Must be assigned before Sauvegarder or Rechercher runs while its tab is selected, otherwise
    /// the call throws a NullReferenceException.
    /// </summary>
    private AdminNaturesParapheur adminNaturesParapheur;
    private AdminNaturesActes adminNaturesActes;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    public string Recherche { get; set; }

    protected override void OnInitialized()
    {
        selectedTab = NatureTab.Parapheur;
        base.OnInitialized();
    }

    private void OnClickTab(NatureTab tab)
    {
        selectedTab = tab;
    }

    /// <summary>
    /// Returns the editor's own task so that the caller awaits the real save. The Helios tab goes
    /// to the default branch and returns a task that is already complete.
    /// </summary>
    public Task Sauvegarder()
    {
        switch (selectedTab)
        {
            case NatureTab.Parapheur:
                return adminNaturesParapheur.Sauvegarder();
            case NatureTab.Actes:
                return adminNaturesActes.Sauvegarder();
            default:
                return Task.CompletedTask;
        }
    }

    public Task Rechercher(string text)
    {
        // The text is stored before dispatch, so it is kept even on the Helios tab.
        Recherche = text;
        switch (selectedTab)
        {
            case NatureTab.Parapheur:
                return adminNaturesParapheur.Rechercher(text);
            case NatureTab.Actes:
                return adminNaturesActes.Rechercher(text);
            default:
                return Task.CompletedTask;
        }
    }
}
