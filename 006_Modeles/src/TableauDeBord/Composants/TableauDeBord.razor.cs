/*
 * Builds the Helios dashboard. Charger fetches statistics for the inherited date range, and
 * ChargerStatsHelios sorts each statistic's states by label into four buckets. Each bucket is
 * rendered as a Bloc holding a PESV2 or Autres component and a MenuOptions menu. The buckets are
 * readonly and cleared in place on each load, so the fragments that read them show the new
 * content. A single options list, rebuilt per load from the signed-in user's authentication, is
 * shared by all blocks and menus and matched to each by option name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Authentification.Store;
using Microsoft.AspNetCore.Components;
using Module.Helios.ClientApi;
using Module.Helios.TableauDeBord.Modeles;
using Partage.Composants.Helpers;
using Partage.Composants.TableauDeBord;

namespace Module.Helios.TableauDeBord.Composants
{
    public class TableauDeBord : Partage.Composants.TableauDeBord.TableauDeBord
    {
        [Inject]
        private Module.Helios.ClientApi.TableauDeBord ClientTableauDeBord { get; set; } = null!;
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = null!;
        private readonly List<Modeles.HeliosTableauDeBord> pesv2AEmettre = new();
        private readonly List<Modeles.HeliosTableauDeBord> pesv2Emis = new();
        private readonly List<Modeles.HeliosTableauDeBord> fluxRecus = new();
        private readonly List<Modeles.HeliosTableauDeBord> autresFlux = new();
        private List<OptionTableauDeBord> options = new();
        private List<Stats> stats = new();
        private List<Modeles.TableauDeBord> tableauDeBords = new();
        private bool chargement;
        /// <summary>
        /// PESV2 state labels for the to-emit block. List.Contains compares exactly and is
        /// case-sensitive.
        /// </summary>
        private readonly List<string> etatsPesv2AEmettre = new()
        {
            "En préparation",
            "En attente de signature",
            "En attente de visa",
            "Refusé",
            "Erreur"
        };

        private readonly List<string> etatsPesv2Emis = new()
        {
            "En cours de transmission",
            "Acquittement positif",
            "Anomalies métier",
            Resources.LibelleDoublons
        };

        /// <summary>
        /// Received-flow labels as they appear under the PESV2 statistic. Other statistics feed
        /// this bucket directly in the switch.
        /// </summary>
        private readonly List<string> etatsFluxRecus = new()
        {
            "PES retour reçu",
            "PES Retour Dépense",
            "PES Retour Recette",
            "Ocre",
            "Ordotip"
        };

        protected override async Task Charger()
        {
            // Must run first: ChargerStatsHelios reads the stats field filled here.
            stats = await ClientTableauDeBord.ChargerStatistiques(dateDebut, dateFin);

            ChargerStatsHelios();

            // One entry per block, keyed by the same names used as NomOption below. This list
            // instance is passed to every PESV2, Autres and MenuOptions component.
            options = new List<OptionTableauDeBord>
            {
                OptionsHelper<OptionTableauDeBord>.ObtenirOptions("PESV2AEmettre", Resources.PESV2AEmettreTitre, AuthentificationState.Value.Authentification),
                OptionsHelper<OptionTableauDeBord>.ObtenirOptions("PESV2Emis", Resources.PESV2EmisTitre, AuthentificationState.Value.Authentification),
                OptionsHelper<OptionTableauDeBord>.ObtenirOptions("FluxRecus", Resources.FluxRecusTitre, AuthentificationState.Value.Authentification),
                OptionsHelper<OptionTableauDeBord>.ObtenirOptions("AutresEmis", Resources.AutresFluxTitre, AuthentificationState.Value.Authentification)
            };

            tableauDeBords = new List<Modeles.TableauDeBord>();

            var roles = AuthentificationState.Value.Authentification.Roles;

            // This order sets the display order of the blocks: to emit, emitted, received, others.
            // Each block's fragment is paired with its option entry, found by name.
            tableauDeBords = new List<Modeles.TableauDeBord>
            {
                new(
                    Pesv2("PESV2AEmettre", pesv2AEmettre, Resources.PESV2AEmettreTitre),
                    options.FirstOrDefault(o => o.NomOption == "PESV2AEmettre")),
                new(
                    Pesv2("PESV2Emis", pesv2Emis, Resources.PESV2EmisTitre),
                    options.FirstOrDefault(o => o.NomOption == "PESV2Emis")),
                new(
                    Pesv2("FluxRecus", fluxRecus, Resources.FluxRecusTitre),
                    options.FirstOrDefault(o => o.NomOption == "FluxRecus")),
                new(
                    Autres("AutresEmis"), options.FirstOrDefault(o => o.NomOption == "AutresEmis"))
            };

            // Replaced rather than appended to, so repeated loads do not duplicate blocks.
            blocElements = new List<RenderFragment>();
            foreach (var bloc in tableauDeBords)
            {
                blocElements.Add(bloc.Composant);
            }
        }

        /// <summary>
        /// PESV2 states are checked against the three label lists. Every state of the two PES
        /// Retour statistics and of the attachment-duplicates statistic goes to received flows. Any
        /// other statistic is split between received flows and the others bucket, by state label.
        /// </summary>
        private void ChargerStatsHelios()
        {
            // The buckets are only appended to below, so without this clear each reload would add
            // the previous states again.
            InitialiserEtats();

            foreach (var stat in stats)
            {
                switch (stat.Libelle)
                {
                    case "PESV2":
                        foreach (var e in stat.Etats)
                        {
                            // The three checks are independent. A label found in several lists
                            // goes to each matching bucket, and a label found in none is dropped.
                            if (etatsPesv2AEmettre.Contains(e.Libelle))
                            {
                                // Two states get a display label: 'Refusé' becomes 'Refusés' and
                                // 'Erreur' becomes 'En erreur technique'. The others are added
                                // unchanged.
                                if (e.Libelle == "Refusé")
                                {
                                    pesv2AEmettre.Add(new Modeles.HeliosTableauDeBord(e, "Refusés"));
                                }
                                else if (e.Libelle == "Erreur")
                                {
                                    pesv2AEmettre.Add(new Modeles.HeliosTableauDeBord(e, "En erreur technique"));
                                }
                                else
                                {
                                    pesv2AEmettre.Add(e);
                                }
                            }

                            if (etatsPesv2Emis.Contains(e.Libelle))
                            {
                                pesv2Emis.Add(e);
                            }

                            if (etatsFluxRecus.Contains(e.Libelle))
                            {
                                fluxRecus.Add(e);
                            }
                        }

                        break;
                    // Both PES Retour statistics send their states to received flows unchanged.
                    case "PES Retour Dépense":
                        foreach (var e in stat.Etats)
                        {
                            fluxRecus.Add(e);
                        }

                        break;
                    case "PES Retour Recette":
                        foreach (var e in stat.Etats)
                        {
                            fluxRecus.Add(e);
                        }

                        break;
                    // Each state is wrapped with the statistic's own label, so all of its states
                    // appear under that one name.
                    case "Doublons pièces jointes":
                        foreach (var e in stat.Etats)
                        {
                            fluxRecus.Add(new Modeles.HeliosTableauDeBord(e, stat.Libelle));
                        }
                        break;
                    default:
                        // Compared with the lowercased state label, so 'Ocre reçu' and 'OCRE REÇU'
                        // both match.
                        var tFluxRecus = new List<string>(){ "ocre reçu", "ordotip reçu" };
                        foreach (var e in stat.Etats)
                        {
                            // Ici gérer les fluxs basés sur leur titre
                            if (tFluxRecus.Contains(e.Libelle.ToLower()))
                            {
                                // For example, statistic 'Ocre' with state 'Ocre reçu' is added as
                                // is. Statistic 'Flux' with state 'Ordotip reçu' is wrapped with
                                // its own label. Statistic 'Flux' with state 'Transmis' goes to
                                // the others bucket as 'Flux : Transmis'.
                                if (e.Libelle.ToLower().Contains(stat.Libelle.ToLower()))
                                {
                                    fluxRecus.Add(e);
                                }
                                else
                                {
                                    fluxRecus.Add(new Modeles.HeliosTableauDeBord(e, e.Libelle));
                                }
                            }
                            else
                            {
                                autresFlux.Add(new Modeles.HeliosTableauDeBord(e, stat.Libelle + " : " + e.Libelle));
                            }
                        }

                        break;
                }
            }

            StateHasChanged();
        }

        private void InitialiserEtats()
        {
            pesv2AEmettre.Clear();
            pesv2Emis.Clear();
            fluxRecus.Clear();
            autresFlux.Clear();
        }

        /// <summary>
        /// Reloads only when the sender is the authentication state, its authentication is valid,
        /// and the lowercased base-relative path contains 'tableaudebord'.
        /// </summary>
        private void OnAuthentificationStateOnStateChanged(object? sender, System.EventArgs e)
        {
            if (sender is Fluxor.State<AuthentificationState> authentificationState &&
                authentificationState.Value.Authentification.EstValide())
            {
                if (Navigation.ToBaseRelativePath(Navigation.Uri).ToLower().Contains("tableaudebord"))
                {
                    // The returned task is not awaited, so the handler returns before loading
                    // ends.
                    Charger();
                }
            }
        }

        /// <summary>
        /// Wraps a PESV2 bucket in a Bloc with its options menu, inside a CascadingValue that
        /// exposes this dashboard to the descendants.
        /// </summary>
        private RenderFragment Pesv2(string nomOption, List<Modeles.HeliosTableauDeBord> dossiers, string titre) =>
            __builder =>
            {
                __builder.OpenComponent<CascadingValue<TableauDeBord>>(0);
                __builder.AddComponentParameter(1, "Value", this);
                // IsFixed means the cascaded value never changes, so descendants are not notified
                // when the dashboard re-renders.
                __builder.AddComponentParameter(2, "IsFixed", true);
                __builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<Bloc>(4);
                    __builder2.AddComponentParameter(5, "Titre", titre);
                    // The count is read when the fragment renders, not when it is created, so the
                    // menu follows the bucket's current size.
                    __builder2.AddComponentParameter(6, "MenuOptions", MenuOptions(nomOption, dossiers.Count));
                    __builder2.AddAttribute(7, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenComponent<PESV2>(8);
                        __builder3.AddComponentParameter(9, "Options", options);
                        __builder3.AddComponentParameter(10, "NomOption", nomOption);
                        __builder3.AddComponentParameter(11, "Dossiers", dossiers);
                        __builder3.AddComponentParameter(12, "Titre", titre);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            };

        /// <summary>
        /// Same structure as Pesv2, bound to autresFlux and the others title. The sequence numbers
        /// continue from 13 so each source position keeps a distinct number.
        /// </summary>
        private RenderFragment Autres(string nomOption) =>
            __builder =>
            {
                __builder.OpenComponent<CascadingValue<TableauDeBord>>(13);
                __builder.AddComponentParameter(14, "Value", this);
                __builder.AddComponentParameter(15, "IsFixed", true);
                __builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenComponent<Bloc>(17);
                    __builder2.AddComponentParameter(18, "Titre", Resources.AutresFluxTitre);
                    __builder2.AddComponentParameter(19, "MenuOptions", MenuOptions(nomOption, autresFlux.Count));
                    __builder2.AddAttribute(20, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenComponent<Autres>(21);
                        __builder3.AddComponentParameter(22, "Options", options);
                        __builder3.AddComponentParameter(23, "NomOption", nomOption);
                        __builder3.AddComponentParameter(24, "Dossiers", autresFlux);
                        __builder3.AddComponentParameter(25, "Titre", Resources.AutresFluxTitre);
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }));
                __builder.CloseComponent();
            };

        /// <summary>
        /// Menu for one block. OptionChanged is routed to the inherited OnOptionChanged, and
        /// AfficherMenuDiagrammeCirculaire is true here, so every block's menu offers the pie-chart
        /// switch.
        /// </summary>
        private RenderFragment MenuOptions(string nomOption, int nbDossiers) =>
            __builder =>
            {
                __builder.OpenComponent<MenuOptions>(26);
                __builder.AddComponentParameter(27, "NomOption", nomOption);
                __builder.AddComponentParameter(28, "Options", options);
                __builder.AddComponentParameter(29, "OptionChanged", EventCallback.Factory.Create<OptionTableauDeBord>(this, OnOptionChanged));
                // A count of zero or less hides the options; for example, an empty received-flows
                // bucket passes true.
                __builder.AddComponentParameter(30, "HiddenOptions", nbDossiers <= 0);
                __builder.AddComponentParameter(31, "AfficherMenuDiagrammeCirculaire", true);
                __builder.CloseComponent();
            };
    }
}
