/*
 * A MudBlazor dialog that lets the user edit a list of search criteria for one EtatDossier. On
 * startup it fetches the criteria through ClientRecherche and shows a loading placeholder until
 * they arrive, then draws a grid with one or two input controls per criterion, chosen by its Type.
 * Each control writes its edits straight into its criterion object. Valider stores the whole list
 * in session storage under a key derived from Etat and closes the dialog with that list. Reset
 * deletes the key and reloads, and Cancel closes without storing anything.
 */
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Facture.ClientApi;
using Module.Facture.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Module.Facture.Composants.Dialogs
{
    /// <summary>
    /// The class shares its name with ClientApi.Recherche and Modeles.Recherche, so those two types
    /// are always written with their namespace prefix inside it.
    /// </summary>
    public class Recherche : ComponentBase
    {        
        #region Proprietes

        /// <summary>
        /// Chooses which set of criteria is loaded and, cast to int, which session storage key
        /// Reset and Valider use.
        /// </summary>
        [Parameter]
        public EtatDossier Etat { get; set; }

        /// <summary>
        /// Supplied by the enclosing MudBlazor dialog, and needed by Cancel, by Valider and by the
        /// title component.
        /// </summary>
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }   
        
        #region Inject

        [Inject]
        private ISessionStorageService SessionStorage { get; set; }

        [Inject]
        private ClientApi.Recherche ClientRecherche { get; set; }

        

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
        #endregion

        /// <summary>
        /// Stays true until the first load finishes, so ConstruireFormulaire shows the Chargement
        /// placeholder instead of an empty grid; Reset does not set it again.
        /// </summary>
        private bool chargement = true;

        /// <summary>
        /// The controls edit these objects in place, and Valider stores and returns this same list
        /// instance.
        /// </summary>
        private List<Modeles.Recherche> recherches = new List<Modeles.Recherche>();

        /// <summary>
        /// SVG path markup passed to IconBouton through its Icon attribute; the next two constants
        /// are used the same way.
        /// </summary>
        private const string IconeReinitialiser = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17.65 6.35C16.2 4.9 14.21 4 12 4c-4.42 0-7.99 3.58-7.99 8s3.57 8 7.99 8c3.73 0 6.84-2.55 7.73-6h-2.08c-.82 2.33-3.04 4-5.65 4-3.31 0-6-2.69-6-6s2.69-6 6-6c1.66 0 3.14.69 4.22 1.78L13 11h7V4l-2.35 2.35z\"/>";

        private const string IconeValider = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>";

        private const string IconeAnnuler = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";

        /// <summary>
        /// Added after the dialog so the formulaire class on the grid caps its height at 80% of the
        /// viewport and scrolls the overflow.
        /// </summary>
        private const string Style = "<style>\r\n    .formulaire {\r\n        max-height: 80vh;\r\n        overflow: auto\r\n    }\r\n</style>";

        /// <summary>
        /// Valeur is what is stored in recherche.Operateur, and Libelle is the text shown in the
        /// dropdown.
        /// </summary>
        private static readonly (string Valeur, string Libelle)[] Operateurs =
        {
            ("=", " = "),
            (">", " > "),
            ("<", "<"),
            ("!=", " ≠ "),
            (">=", " ≥ "),
            ("<=", " ≤ ")
        };

        #endregion



        #region Methode

        protected override async Task OnInitializedAsync()
        {
            recherches = await ClientRecherche.ChargerRecherche(Etat, SessionStorage);
            // Only reached if the load does not throw, so a failed load leaves the placeholder
            // showing.
            chargement = false;
            await base.OnInitializedAsync();
        }

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        private async Task Reset()
        {
            // Removes the entry that Valider writes, using the same key, then reloads the criteria
            // while the dialog stays open.
            await SessionStorage.RemoveItemAsync(ClientRecherche.ObtenirClefSessionStorageRecherche((int)Etat));
            recherches = await ClientRecherche.ChargerRecherche(Etat, SessionStorage);
        }

        private async Task Valider()
        {
            // Stores the list before closing, then hands the same list back as the dialog result.
            await SessionStorage.SetItemAsync<List<Modeles.Recherche>>(ClientRecherche.ObtenirClefSessionStorageRecherche((int)Etat), recherches);
            MudDialog.Close(DialogResult.Ok(recherches));
        }


        #endregion

        #region Affichage

        /// <summary>
        /// The sequence numbers are constants, as Blazor diffing expects. The style markup is a
        /// sibling that follows the dialog component.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "TitleContent", (RenderFragment)ConstruireTitre);
            builder.AddAttribute(2, "DialogContent", (RenderFragment)ConstruireFormulaire);
            builder.AddAttribute(3, "DialogActions", (RenderFragment)ConstruireActions);
            builder.CloseComponent();
            builder.AddMarkupContent(4, Style);
        }

        private void ConstruireTitre(RenderTreeBuilder titre)
        {
            titre.OpenComponent<CustomDialogTitle>(0);
            titre.AddAttribute(1, "MudDialog", MudDialog);
            // The title's close button uses the same Cancel path as the Annuler action.
            titre.AddAttribute(2, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
            titre.CloseComponent();
        }

        private void ConstruireFormulaire(RenderTreeBuilder contenu)
        {
            // Returns early so the grid is not built while recherches still holds its initial
            // empty list.
            if (chargement)
            {
                contenu.OpenComponent<Chargement>(0);
                contenu.CloseComponent();
                return;
            }

            contenu.OpenComponent<MudGrid>(1);
            contenu.AddAttribute(2, "Class", "formulaire");
            contenu.AddAttribute(3, "ChildContent", (RenderFragment)(grille =>
            {
                foreach (Modeles.Recherche recherche in recherches)
                {
                    // Each criterion's Type picks its controls: 0 a date; 1 an operator plus text;
                    // 2 text; 3 and 4 a list; 5 an operator plus a date. Any other Type draws
                    // nothing. Widths are out of 12 columns, so for Type 1, 2 + 10 fill one row.
                    if (recherche.Type == 0)
                    {
                        AjouterItem(grille, 12, champ => AjouterDate(champ, recherche));
                    }
                    if (recherche.Type == 1)
                    {
                        AjouterItem(grille, 2, champ => AjouterOperateur(champ, recherche));
                        AjouterItem(grille, 10, champ => AjouterTexte(champ, recherche));
                    }
                    if (recherche.Type == 2)
                    {
                        AjouterItem(grille, 12, champ => AjouterTexte(champ, recherche));
                    }
                    if (recherche.Type == 3)
                    {
                        // Each string in Valeurs serves as both the option's value and its visible
                        // label.
                        AjouterItem(grille, 12, champ => AjouterListe(champ, recherche, elements =>
                        {
                            foreach (string valeur in recherche.Valeurs)
                            {
                                AjouterOption(elements, valeur, valeur);
                            }
                        }));
                    }
                    if (recherche.Type == 4)
                    {
                        AjouterItem(grille, 12, champ => AjouterListe(champ, recherche, elements =>
                        {
                            foreach (string valeur in recherche.Valeurs)
                            {
                                AjouterOption(elements, valeur, valeur);
                            }
                        }));
                    }
                    if (recherche.Type == 5)
                    {
                        AjouterItem(grille, 2, champ => AjouterOperateur(champ, recherche));
                        AjouterItem(grille, 10, champ => AjouterDate(champ, recherche));
                    }
                }
            }));
            contenu.CloseComponent();
        }

        private void ConstruireActions(RenderTreeBuilder actions)
        {
            // The first label is a literal string, while the other two come from Resources.
            AjouterBouton(actions, "Réinitialiser", IconeReinitialiser, IconBouton.TypeBouton.Secondaire, EventCallback.Factory.Create(this, Reset));
            AjouterBouton(actions, Resources.Valider, IconeValider, IconBouton.TypeBouton.Primaire, EventCallback.Factory.Create(this, Valider));
            AjouterBouton(actions, Resources.PreparerFactureAnnuler, IconeAnnuler, IconBouton.TypeBouton.Secondaire, EventCallback.Factory.Create(this, Cancel));
        }

        private static void AjouterBouton(RenderTreeBuilder builder, string libelle, string icone, IconBouton.TypeBouton type, EventCallback clic)
        {
            builder.OpenComponent<IconBouton>(0);
            builder.AddAttribute(1, "Libelle", libelle);
            builder.AddAttribute(2, "Icon", icone);
            builder.AddAttribute(3, "Type", type);
            builder.AddAttribute(4, "OnClick", clic);
            builder.CloseComponent();
        }

        /// <summary>
        /// largeur is the MudItem xs column span out of 12; mt-4 adds top margin between rows.
        /// </summary>
        private static void AjouterItem(RenderTreeBuilder builder, int largeur, RenderFragment contenu)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", largeur);
            builder.AddAttribute(2, "Class", "mt-4");
            builder.AddAttribute(3, "ChildContent", contenu);
            builder.CloseComponent();
        }

        /// <summary>
        /// Editable lets the user type the date as well as pick it. DateChanged writes into
        /// ValeurDate, so the next render shows the chosen value.
        /// </summary>
        private void AjouterDate(RenderTreeBuilder builder, Modeles.Recherche recherche)
        {
            builder.OpenComponent<MudDatePicker>(0);
            builder.AddAttribute(1, "Editable", true);
            builder.AddAttribute(2, "Label", recherche.Libelle);
            builder.AddAttribute(3, "Date", recherche.ValeurDate);
            // Without this callback the picker's choice would not reach recherche, and Valider
            // would store the old date.
            builder.AddAttribute(4, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, date => recherche.ValeurDate = date));
            builder.CloseComponent();
        }

        /// <summary>
        /// This select has no Label; it sits in the narrow 2-column cell beside the field it
        /// qualifies.
        /// </summary>
        private void AjouterOperateur(RenderTreeBuilder builder, Modeles.Recherche recherche)
        {
            builder.OpenComponent<MudSelect<string>>(0);
            builder.AddAttribute(1, "Value", recherche.Operateur);
            // Stores the Valeur part of the chosen Operateurs tuple, for example ">=" rather than
            // " ≥ ".
            builder.AddAttribute(2, "ValueChanged", EventCallback.Factory.Create<string>(this, operateur => recherche.Operateur = operateur));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(options =>
            {
                foreach (var (valeur, libelle) in Operateurs)
                {
                    AjouterOption(options, valeur, libelle);
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Writes typed text into recherche.Valeur, the same property the list and checkbox
        /// controls bind to.
        /// </summary>
        private void AjouterTexte(RenderTreeBuilder builder, Modeles.Recherche recherche)
        {
            builder.OpenComponent<MudTextField<string>>(0);
            builder.AddAttribute(1, "Label", recherche.Libelle);
            builder.AddAttribute(2, "Variant", Variant.Text);
            builder.AddAttribute(3, "Value", recherche.Valeur);
            builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => recherche.Valeur = valeur));
            builder.CloseComponent();
        }

        /// <summary>
        /// The caller supplies the options as a fragment, so this method only binds Label and
        /// Valeur.
        /// </summary>
        private void AjouterListe(RenderTreeBuilder builder, Modeles.Recherche recherche, RenderFragment elements)
        {
            builder.OpenComponent<MudSelect<string>>(0);
            builder.AddAttribute(1, "Label", recherche.Libelle);
            builder.AddAttribute(2, "Value", recherche.Valeur);
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => recherche.Valeur = valeur));
            builder.AddAttribute(4, "ChildContent", elements);
            builder.CloseComponent();
        }

        private void AjouterCaseACocher(RenderTreeBuilder builder, Modeles.Recherche recherche)
        {
            // Binds recherche.Valeur as a string checkbox value, the same way the text and list
            // controls bind it.
            builder.OpenComponent<MudCheckBox<string>>(0);
            builder.AddAttribute(1, "Value", recherche.Valeur);
            builder.AddAttribute(2, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => recherche.Valeur = valeur));
            builder.CloseComponent();
        }

        /// <summary>
        /// valeur is what the select reports through ValueChanged, and libelle is only the
        /// displayed text.
        /// </summary>
        private static void AjouterOption(RenderTreeBuilder builder, string valeur, string libelle)
        {
            builder.OpenComponent<MudSelectItem<string>>(0);
            builder.AddAttribute(1, "Value", valeur);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, libelle)));
            builder.CloseComponent();
        }

        #endregion

    }
}
