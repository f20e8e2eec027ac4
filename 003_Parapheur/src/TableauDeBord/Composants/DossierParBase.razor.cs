/*
 * Renders one dashboard block of folder counts, either as a pie chart or as one row per folder
 * with chips for items to review and, unless VersionAllegee is set, items to sign. The entry in
 * Options whose NomOption matches the NomOption parameter drives the branches: chart versus rows,
 * and whether delegated counts get their own chips or are added into the main ones. Each chip's
 * link is built from the folder's nature or service id, a delegation code and the review or sign
 * tray, and clicks go through OnClickLink, which derived classes override. SetHiddenOptionsValue
 * runs once during initialization, before the first render.
 */
using Authentification.Service;
using Authentification.Store;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Module.Parapheur.Modeles;
using Module.Parapheur.TableauDeBord.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.TableauDeBord;
namespace Module.Parapheur.TableauDeBord.Composants;
public class DossierParBase : ComponentBase
{
    [Inject]
    private ISnackbar Snackbar {
        get; set;
    } = default!;

    [Inject]
    private IAuthService AuthService {
        get; set;
    } = default!;

    [Inject]
    private Fluxor.IState<AuthentificationState> AuthentificationState {
        get; set;
    } = default!;

    [Inject]
    private ResourcesHelper ResourcesHelper {
        get; set;
    } = default!;

    [Parameter]
    public List<DossierTableauDeBord> Dossiers {
        get; set;
    } = new List<DossierTableauDeBord>();

    [Parameter]
    public string NomOption {
        get; set;
    } = string.Empty;

    [Parameter]
    public List<OptionTableauDeBord> Options {
        get; set;
    } = new List<OptionTableauDeBord>();

    protected MenuOptions composantMenuOptions;

    [Parameter]
    public bool Chargement {
        get; set;
    } = false;

    /// <summary>
    /// Looked up again on each access with FirstOrDefault; when several options share the name, the
    /// first one wins.
    /// </summary>
    public OptionTableauDeBord CurrentOptions => Options.FirstOrDefault(o => o.NomOption == NomOption);

    protected virtual string IconEmpty {
        get; set;
    }

    protected virtual string TexteEmpty {
        get; set;
    }

    protected virtual string Titre {
        get; set;
    }

    /// <summary>
    /// Adds link-text only for DossierParOrganisation rows, whose chips get no href from
    /// ObtenirHref; for example "titre" becomes "link-text titre" for such a row and stays "titre"
    /// otherwise.
    /// </summary>
    public string LibelleCategorieClass(DossierTableauDeBord model, string othersClass)
    {
        var existsOrgaHref = model is DossierParOrganisation ? true : false;

        return existsOrgaHref ? "link-text " + othersClass : othersClass;
    }

    /// <summary>
    /// Empty hook, called from OnInitializedAsync before the first render, so derived classes can
    /// set option values first.
    /// </summary>
    public virtual void SetHiddenOptionsValue()
    {
    }

    /// <summary>
    /// With AfficherDelegations on, delegated items have a chip of their own, so only the user's
    /// own count is returned; otherwise both are summed, e.g. 3 own plus 2 delegated gives 5.
    /// </summary>
    protected int ObtenirNombreSigner(DossierTableauDeBord model)
    {
        return CurrentOptions.AfficherDelegations ? model.NombreDossiersASigner : model.NombreDossiersASigner + model.NombreDossiersASignerParDelegation;
    }

    protected int ObtenirNombreViser(DossierTableauDeBord model)
    {
        return CurrentOptions.AfficherDelegations ? model.NombreDossiersAViser : model.NombreDossiersAViser + model.NombreDossiersAViserParDelegation;
    }

    /// <summary>
    /// In split mode the plain tooltip is enough; otherwise it appends DontDelegations formatted
    /// with the delegated count, so the summed number shows how much of it comes from delegations.
    /// </summary>
    protected string ObtenirToolTipSigner(DossierTableauDeBord model)
    {
        if (CurrentOptions.AfficherDelegations)
        {
            return Resources.ASignerTooltip;
        }

        string contientDelegations = string.Format(Resources.DontDelegations, model.NombreDossiersASignerParDelegation);

        return Resources.ASignerTooltip + ", " + contientDelegations;
    }

    protected string ObtenirToolTipViser(DossierTableauDeBord model)
    {
        if (CurrentOptions.AfficherDelegations)
        {
            return Resources.AViserTooltip;
        }

        string contientDelegations = string.Format(Resources.DontDelegations, model.NombreDossiersAViserParDelegation);

        return Resources.AViserTooltip + ", " + contientDelegations;
    }

    protected override Task OnInitializedAsync()
    {
        SetHiddenOptionsValue();

        return base.OnInitializedAsync();
    }

    /// <summary>
    /// Sorted ascending by Total in the same order as GetChartLables, so each value pairs with its
    /// label by index; an empty Dossiers gives an empty array.
    /// </summary>
    private double[] GetChartData()
    {
        var query = Dossiers.OrderBy(m => m.Total).Select(a => a.Total);

        var listConvert = query.ToList().ConvertAll(Convert.ToDouble);

        var array = listConvert.ToArray();

        return array;
    }

    private string[] GetChartLables()
    {
        var query = Dossiers.OrderBy(m => m.Total).Select(a => $"{a.LibelleCategorie} : {a.Total}");

        var array = query.ToArray();

        return array;
    }

    /// <summary>
    /// Organisation rows get no href, which leaves navigation to OnClickLink; every other row gets
    /// the path from ObtenirLien.
    /// </summary>
    private string? ObtenirHref(DossierTableauDeBord dossier, bool isDelegation = false, bool isSigner = false)
    {
        return dossier is DossierParOrganisation ? null : ObtenirLien(dossier, isDelegation, isSigner);
    }

    private string ObtenirLien(DossierTableauDeBord dossier, bool isDelegation = false, bool isSigner = false)
    {
        string lien = string.Empty;

        if (dossier.IdentifiantNature.HasValue)
        {
            lien = $"/nature/{dossier.IdentifiantNature}";
        }

        // Checked after nature, so a folder with both ids links by service; with neither, the path
        // starts directly at /delegations.
        if (dossier.IdentifiantService.HasValue)
        {
            lien = $"/service/{dossier.IdentifiantService}";
        }

        // The default code covers own and delegated folders together, matching the summed counts;
        // in split mode the own chip uses MessDossiers and the delegation chip MesDelegations.
        var codeDelegation = CodeDelegation.MesDossiersEtDelegations;

        if (CurrentOptions.AfficherDelegations)
        {
            codeDelegation = isDelegation ? CodeDelegation.MesDelegations : CodeDelegation.MessDossiers;
        }

        lien += $"/delegations/{(int)codeDelegation}";

        var banetteASA = isSigner ? "signer" : "viser";

        // For example service 7, split mode off, sign chip:
        // /parapheur/signer/service/7/delegations/ followed by the integer value of
        // MesDossiersEtDelegations.
        var link = $"/parapheur/{banetteASA}" + lien;

        return link;
    }

    /// <summary>
    /// Lets code holding a reference to the component force a re-render without passing new
    /// parameters.
    /// </summary>
    public void Actualiser()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Does nothing by default; it receives the path ObtenirLien builds, even for organisation rows
    /// that have no href.
    /// </summary>
    protected virtual Task OnClickLink(DossierTableauDeBord model, string link)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Each call site uses a fixed literal sequence number so Blazor's diffing can match frames
    /// across renders; keep them unique and unchanged when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Chart mode returns early, so no rows are rendered.
        if (CurrentOptions.DiagrammeCirculaire)
        {
            builder.OpenComponent<Diagramme>(0);
            builder.AddAttribute(1, "InputData", GetChartData());
            builder.AddAttribute(2, "InputLabels", GetChartLables());
            builder.CloseComponent();
            return;
        }

        foreach (var model in Dossiers)
        {
            builder.OpenComponent<LigneBloc>(3);
            builder.AddAttribute(4, "Libelle", model.LibelleCategorie);
            // A divider goes under every row except the one equal to the last element.
            builder.AddAttribute(5, "AfficherDivider", Dossiers != null && Dossiers.Last() != model);
            // The fragment captures the loop variable model; foreach gives a new variable each
            // iteration, so every row's callbacks use their own folder.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<ChipNombreLigneBloc>(7);
                contenu.AddAttribute(8, "NombreClass", "nombre-dossiers-viser");
                contenu.AddAttribute(9, "Href", ObtenirHref(model, false, false));
                contenu.AddAttribute(10, "OnClick", EventCallback.Factory.Create(this, () => OnClickLink(model, ObtenirLien(model, false, false))));
                contenu.AddAttribute(11, "Libelle", ObtenirToolTipViser(model));
                contenu.AddAttribute(12, "Nombre", ObtenirNombreViser(model));
                contenu.AddAttribute(13, "IconeChipNombre", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.2L4.8 12l-1.4 1.4L9 19 21 7l-1.4-1.4L9 16.2z\"/>");
                contenu.CloseComponent();

                // Shown only in split mode, when ObtenirNombreViser leaves delegated items out of
                // the main chip.
                if (CurrentOptions.AfficherDelegations)
                {
                    contenu.OpenComponent<ChipNombreLigneBloc>(14);
                    contenu.AddAttribute(15, "NombreClass", "nombre-dossiers-viser-delegation");
                    contenu.AddAttribute(16, "Href", ObtenirHref(model, true, false));
                    contenu.AddAttribute(17, "OnClick", EventCallback.Factory.Create(this, () => OnClickLink(model, ObtenirLien(model, true, false))));
                    contenu.AddAttribute(18, "Libelle", Resources.AViserParDelegationTooltip);
                    contenu.AddAttribute(19, "Nombre", model.NombreDossiersAViserParDelegation);
                    contenu.AddAttribute(20, "IconeChipNombre", "<path d=\"M0 0h24v24H0z\" fill=\"none\" fill-rule=\"evenodd\"/><g fill-rule=\"evenodd\"><path d=\"M9 17l3-2.94c-.39-.04-.68-.06-1-.06-2.67 0-8 1.34-8 4v2h9l-3-3zm2-5c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4\"/><path d=\"M15.47 20.5L12 17l1.4-1.41 2.07 2.08 5.13-5.17 1.4 1.41z\"/></g>");
                    contenu.CloseComponent();
                }

                // When VersionAllegee is set, the whole sign section, including its delegation
                // chip, is skipped and only review chips remain.
                if (!global::Module.Parapheur.Parapheur.VersionAllegee)
                {
                    contenu.OpenComponent<ChipNombreLigneBloc>(21);
                    contenu.AddAttribute(22, "NombreClass", "nombre-dossiers-signer");
                    contenu.AddAttribute(23, "Href", ObtenirHref(model, false, true));
                    contenu.AddAttribute(24, "OnClick", EventCallback.Factory.Create(this, () => OnClickLink(model, ObtenirLien(model, false, true))));
                    contenu.AddAttribute(25, "Libelle", ObtenirToolTipSigner(model));
                    contenu.AddAttribute(26, "Nombre", ObtenirNombreSigner(model));
                    contenu.AddAttribute(27, "IconeChipNombre", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>");
                    contenu.CloseComponent();

                    if (CurrentOptions.AfficherDelegations)
                    {
                        contenu.OpenComponent<ChipNombreLigneBloc>(28);
                        contenu.AddAttribute(29, "NombreClass", "nombre-dossiers-signer-delegation");
                        contenu.AddAttribute(30, "Href", ObtenirHref(model, true, true));
                        contenu.AddAttribute(31, "OnClick", EventCallback.Factory.Create(this, () => OnClickLink(model, ObtenirLien(model, true, true))));
                        contenu.AddAttribute(32, "Libelle", Resources.ASignerParDelegationTooltip);
                        contenu.AddAttribute(33, "Nombre", model.NombreDossiersASignerParDelegation);
                        contenu.AddAttribute(34, "IconeChipNombre", PartageResources.sign_deleg);
                        contenu.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
        }
    }
}
