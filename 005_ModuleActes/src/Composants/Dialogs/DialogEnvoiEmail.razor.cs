/*
 * Runs a modal dialog in which the user builds a list of email recipients and hands it back to the
 * caller. All recipients live in one in-memory list. A recipient is either typed in by hand as a
 * blank editable row, or picked from a nested user-list dialog; a picked recipient's fields are
 * copied from the user and shown read-only. The render tree is written by hand: the body hosts a
 * table whose rows edit the recipient objects in place, plus two add buttons. The action bar
 * either closes with the list as the result or cancels, and nothing is sent from this component.
 */
using System.ComponentModel.DataAnnotations;
using System.Net.Http.Json;
using System.Text.Json;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Newtonsoft.Json;
using Module.Actes.Modeles;
using Partage.Composants;
using Partage.Composants.Dialog;
using Partage.Composants.Helpers;
using Partage.Helpers.Modeles;
using JsonSerializer = System.Text.Json.JsonSerializer;

namespace Module.Actes.Composants.Dialogs
{
    /// <summary>
    /// Must be opened through the MudBlazor dialog service, which supplies the cascading dialog
    /// instance that Cancel and Valider rely on to close it.
    /// </summary>
    public class DialogEnvoiEmail : ComponentBase
    {
        //Services
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private ISessionStorageService SessionStorage { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        /// <summary>
        /// Cascaded by the enclosing MudBlazor dialog; without it, the close and cancel paths have
        /// nothing to act on.
        /// </summary>
        [CascadingParameter] MudDialogInstance MudDialog { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Drives both the table and the result: rows edit these objects directly, and Valider
        /// hands this same list instance to the caller. Hand-added entries keep the default
        /// Identifiant, while user-picked ones carry the user's identifier.
        /// </summary>
        private List<Destinataire> Destinataires { get; } = new();

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        /// <summary>
        /// Appends an empty row with EstUtilisateur false so its name, first name and email cells
        /// are editable. Nothing is checked here; the email cell's own validation flags an empty or
        /// bad address in the table.
        /// </summary>
        private void AjoutDestinataireSimple()
        {
            var destinataire = new Destinataire() { EstUtilisateur = false };
            Destinataires.Add(destinataire);
        }

        /// <summary>
        /// Opens the user picker with multi-selection, excluding users already listed, then merges
        /// the picked users into the list. Returns false when the picker is cancelled or returns
        /// anything other than a HashSet of Utilisateur, and true otherwise, even if every pick was
        /// skipped.
        /// </summary>
        private async Task<bool> AjoutDestinataireUtilisateur()
        {
            var parameters = new DialogOptions()
            {
                MaxWidth = MaxWidth.Medium,
                FullWidth = true,
            };

            // Snapshot of the current identifiers, taken before the picker opens. It is passed as
            // the exclusion list and reused by the pruning loop below. Hand-added rows contribute
            // their default identifier as well.
            var utilisateursExclus = Destinataires.Select(u => u.Identifiant).ToList();
            var paramListeUtilisateur = new DialogParameters<DialogListeUtilisateurs>
            {
                { x => x.SelectionMultiple, true },
                { x => x.UtilisateursExclus, utilisateursExclus }
            };

            // Awaiting Result suspends this method until the picker closes.
            var resultDialogUtilisateurs = await DialogService.Show<DialogListeUtilisateurs>("Utilisateurs", paramListeUtilisateur, parameters).Result;
            if (resultDialogUtilisateurs.Canceled)
                return false;

            //On transforme en objet générique
            if (resultDialogUtilisateurs.Data is not HashSet<Utilisateur> selectedItemsCopier)
                return false;

            if (selectedItemsCopier == null) return false;
            var destinatairesToRemove = new List<Destinataire>();
            // Gathers recipients that have a positive identifier, are not in the snapshot and were
            // not picked. They are collected first and removed in a second loop, because removing
            // from a List while enumerating it throws.
            foreach (var item in Destinataires.Where(u => u.Identifiant > 0 && !utilisateursExclus.Contains(u.Identifiant)))
            {
                var toRemove = false;
                foreach (var item2 in selectedItemsCopier)
                {
                    if (item2.Identifiant == item.Identifiant)
                        toRemove = true;
                }
                if (!toRemove)
                {
                    destinatairesToRemove.Add(item);
                }
            }
            foreach (var item in destinatairesToRemove)
            {
                Destinataires.Remove(item);
            }
            foreach (var utilisateur in selectedItemsCopier)
            {
                // A user whose identifier is already listed is skipped without any message.
                if (Destinataires.Select(u => u.Identifiant).ToList().Contains(utilisateur.Identifiant))
                    continue;
                // A user without an email is reported with a warning and not added.
                if (string.IsNullOrEmpty(utilisateur.Email))
                {
                    Snackbar.Add($"L'utilisateur {utilisateur.Nom} {utilisateur.Prenom} ne possède pas d'adresse email", Severity.Warning);
                    continue;
                }
                // An email already present is also rejected with a warning, compared
                // case-insensitively under the current culture. For example, a hand-typed row
                // holding the same address in different letter case blocks the user.
                if (Destinataires.ToList().Where(d => string.Equals(d.Email, utilisateur.Email, StringComparison.CurrentCultureIgnoreCase)).ToList().Any())
                {
                    Snackbar.Add("L'adresse email " + utilisateur.Email + " est déjà renseigné", Severity.Warning);
                    continue;
                }
                // EstUtilisateur true makes all three cells of the row read-only, so data copied
                // from the user cannot be edited in the table.
                var destinataire = new Destinataire()
                {
                    Identifiant = utilisateur.Identifiant,
                    Nom = utilisateur.Nom,
                    Prenom = utilisateur.Prenom,
                    Email = utilisateur.Email,
                    EstUtilisateur = true,

                };
                Destinataires.Add(destinataire);
            }
            return true;
        }

        /// <summary>
        /// Called from a row's delete button with that row's object; removal is by reference, and
        /// StateHasChanged re-renders the table without it.
        /// </summary>
        private void SupprimerDestinataire(Destinataire destinataire)
        {
            Destinataires.Remove(destinataire);
            StateHasChanged();
        }

        private void Valider()
        {
            // Passes the live list rather than a copy, so the caller receives every in-place edit
            // made in the rows.
            MudDialog.Close(DialogResult.Ok(Destinataires));
        }

        /// <summary>
        /// Sequence numbers restart at 0 inside each RenderFragment lambda because each fragment
        /// renders with its own builder; within one builder they stay unique and increasing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<CustomDialogTitle>(0);
                titre.AddAttribute(1, "MudDialog", MudDialog);
                // The title's close button cancels the dialog exactly like the Annuler action.
                titre.AddAttribute(2, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
                titre.CloseComponent();
            }));
            builder.AddAttribute(2, "DialogContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudItem>(0);
                contenu.AddAttribute(1, "xs", 12);
                contenu.AddAttribute(2, "Style", "height:55vh; width:70vw;");
                // The table comes from a method group cast to RenderFragment, so it is rebuilt
                // from Destinataires on every render of this content.
                contenu.AddAttribute(3, "ChildContent", (RenderFragment)ConstruireTableDestinataires);
                contenu.CloseComponent();

                contenu.OpenElement(4, "center");
                contenu.OpenComponent<MudItem>(5);
                contenu.AddAttribute(6, "xs", 12);
                contenu.AddAttribute(7, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(0);
                    item.AddAttribute(1, "ChildContent", (RenderFragment)(texte =>
                    {
                        texte.OpenComponent<IconBouton>(0);
                        texte.AddAttribute(1, "Variant", Variant.Outlined);
                        texte.AddAttribute(2, "Icon", Icons.Material.Filled.Add);
                        texte.AddAttribute(3, "Color", Color.Primary);
                        texte.AddAttribute(4, "OnClick", EventCallback.Factory.Create(this, () => AjoutDestinataireSimple()));
                        texte.AddAttribute(5, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Ajouter un destinataire")));
                        texte.CloseComponent();

                        texte.OpenComponent<IconBouton>(6);
                        texte.AddAttribute(7, "Variant", Variant.Outlined);
                        texte.AddAttribute(8, "Icon", Icons.Material.Filled.Add);
                        texte.AddAttribute(9, "Color", Color.Primary);
                        // Casting to Func<Task> selects the async EventCallback overload. The
                        // callback then awaits the whole picker flow, and the component re-renders
                        // after the merge; the bool result is discarded.
                        texte.AddAttribute(10, "OnClick", EventCallback.Factory.Create(this, (Func<Task>)(() => AjoutDestinataireUtilisateur())));
                        texte.AddAttribute(11, "ChildContent", (RenderFragment)(b => b.AddContent(0, "Sélectionner un utilisateur")));
                        texte.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                contenu.CloseComponent();
                contenu.CloseElement();
            }));
            // Valider returns the list as an OK result, while Annuler and the title's close button
            // both cancel, leaving the caller a cancelled result.
            builder.AddAttribute(3, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<IconBouton>(0);
                actions.AddAttribute(1, "Libelle", PartageResources.Valider);
                actions.AddAttribute(2, "Type", IconBouton.TypeBouton.Valider);
                actions.AddAttribute(3, "Color", Color.Primary);
                actions.AddAttribute(4, "Variant", Variant.Filled);
                actions.AddAttribute(5, "Icon", Icons.Material.Filled.Check);
                actions.AddAttribute(6, "OnClick", EventCallback.Factory.Create(this, Valider));
                actions.CloseComponent();

                actions.OpenComponent<IconBouton>(7);
                actions.AddAttribute(8, "Libelle", PartageResources.Annuler);
                actions.AddAttribute(9, "Type", IconBouton.TypeBouton.Annuler);
                actions.AddAttribute(10, "Icon", Icons.Material.Filled.Close);
                actions.AddAttribute(11, "OnClick", EventCallback.Factory.Create(this, Cancel));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Binds the table directly to Destinataires, so adds and removes show on the next render;
        /// each row template receives its Destinataire as context.
        /// </summary>
        private void ConstruireTableDestinataires(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTable<Destinataire>>(0);
            builder.AddAttribute(1, "Items", (IEnumerable<Destinataire>)Destinataires);
            builder.AddAttribute(2, "LoadingProgressColor", Color.Info);
            builder.AddAttribute(3, "Breakpoint", Breakpoint.None);
            builder.AddAttribute(4, "Elevation", 0);
            builder.AddAttribute(5, "Dense", true);
            builder.AddAttribute(6, "Hover", true);
            builder.AddAttribute(7, "ReadOnly", false);
            builder.AddAttribute(8, "FixedHeader", true);
            builder.AddAttribute(9, "CustomFooter", true);
            builder.AddAttribute(10, "FixedFooter", true);
            builder.AddAttribute(11, "Height", "50vh");
            builder.AddAttribute(12, "MultiSelection", false);
            builder.AddAttribute(13, "HeaderContent", (RenderFragment)(entete =>
            {
                // Headers are spaced by 3 because each AjouterEntete call uses two sequence
                // numbers, sequence and sequence plus one.
                AjouterEntete(entete, 0, "Nom");
                AjouterEntete(entete, 3, "Prénom");
                AjouterEntete(entete, 6, "Adresse email");
                AjouterEntete(entete, 9, "Action");
            }));
            builder.AddAttribute(14, "RowTemplate", (RenderFragment<Destinataire>)(context => ligne =>
            {
                ligne.OpenComponent<MudTd>(0);
                ligne.AddAttribute(1, "DataLabel", "Nom");
                ligne.AddAttribute(2, "ChildContent", (RenderFragment)(cellule =>
                {
                    cellule.OpenComponent<MudTextField<string>>(0);
                    // Set on the name cell of every row, so a row's name field asks for focus when
                    // rendered, for instance right after a blank row is added.
                    cellule.AddAttribute(1, "AutoFocus", true);
                    // User-picked rows are read-only in all three cells, while hand-added rows
                    // stay editable.
                    cellule.AddAttribute(2, "ReadOnly", context.EstUtilisateur);
                    cellule.AddAttribute(3, "Value", context.Nom);
                    // ValueChanged writes the typed value straight into the Destinataire, giving a
                    // manual two-way binding without an intermediate model.
                    cellule.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => context.Nom = valeur));
                    cellule.CloseComponent();
                }));
                ligne.CloseComponent();

                ligne.OpenComponent<MudTd>(3);
                ligne.AddAttribute(4, "DataLabel", "Prenom");
                ligne.AddAttribute(5, "ChildContent", (RenderFragment)(cellule =>
                {
                    cellule.OpenComponent<MudTextField<string>>(0);
                    cellule.AddAttribute(1, "ReadOnly", context.EstUtilisateur);
                    cellule.AddAttribute(2, "Value", context.Prenom);
                    cellule.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => context.Prenom = valeur));
                    cellule.CloseComponent();
                }));
                ligne.CloseComponent();

                ligne.OpenComponent<MudTd>(6);
                ligne.AddAttribute(7, "DataLabel", "Email");
                ligne.AddAttribute(8, "ChildContent", (RenderFragment)(cellule =>
                {
                    cellule.OpenComponent<MudTextField<string>>(0);
                    cellule.AddAttribute(1, "ReadOnly", context.EstUtilisateur);
                    cellule.AddAttribute(2, "Required", true);
                    cellule.AddAttribute(3, "RequiredError", PartageResources.SaisieObligatoire);
                    // Together with Required, this marks an empty or malformed address in the
                    // cell.
                    cellule.AddAttribute(4, "Validation", new EmailAddressAttribute() { ErrorMessage = "Adresse email invalide" });
                    cellule.AddAttribute(5, "Value", context.Email);
                    cellule.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => context.Email = valeur));
                    cellule.CloseComponent();
                }));
                ligne.CloseComponent();

                ligne.OpenComponent<MudTd>(9);
                ligne.AddAttribute(10, "ChildContent", (RenderFragment)(cellule =>
                {
                    cellule.OpenComponent<MudTooltip>(0);
                    cellule.AddAttribute(1, "Text", "Suprimer le destinataire");
                    cellule.AddAttribute(2, "ChildContent", (RenderFragment)(infobulle =>
                    {
                        infobulle.OpenComponent<MudIconButton>(0);
                        infobulle.AddAttribute(1, "Icon", Icons.Material.Filled.Delete);
                        infobulle.AddAttribute(2, "aria-label", "Supprimer");
                        // The lambda captures this row's context, so the button removes exactly
                        // its own Destinataire.
                        infobulle.AddAttribute(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SupprimerDestinataire(context)));
                        infobulle.CloseComponent();
                    }));
                    cellule.CloseComponent();
                }));
                ligne.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits one MudTh header cell holding a text label, consuming sequence and sequence plus
        /// one.
        /// </summary>
        private static void AjouterEntete(RenderTreeBuilder builder, int sequence, string libelle)
        {
            builder.OpenComponent<MudTh>(sequence);
            builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(b => b.AddContent(0, libelle)));
            builder.CloseComponent();
        }
    }
}
