/*
 * Supplies the dashboard block that lists folders grouped by nature. It derives from
 * DossierParBase and overrides only the title, which comes from the module's resource strings, so
 * everything else is inherited.
 */
using Authentification.Service;
using Authentification.Store;
using Microsoft.AspNetCore.Components;
using Module.Parapheur.Helpers;
using Module.Parapheur.TableauDeBord.Modeles;
using Partage.Helpers;

namespace Module.Parapheur.TableauDeBord.Composants;

public class DossiersParNature : DossierParBase
{
    [Inject] private ClientApi.TableauDeBord ClientTableauDeBord { get; set; }
    [Inject] private Fluxor.IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    protected override string Titre => Resources.DossiersParNatureTitre;
}
