/*
 * Computes what one step of a circuit shows and sends its actions to the server. The step
 * (`EtapeEnCours`) and its folder (`Parapheur`) must both be set before anything renders, since
 * nearly every helper reads them. Most display helpers call `ObtenirActionEtape(Parapheur)` and
 * map the resulting action to an icon class, severity, label, sentence or tooltip. The action
 * methods call the `Dossier` API client with `Parapheur.Identifiant` and report the outcome in a
 * snackbar. The external-actors dialog gets this component instance as `ComposantEtape` and the
 * pending list built by `GetActeursARelancer`.
 */
using MudBlazor;
using System.Net.Http.Json;
using System.Net.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Composants.Dialog;
using Module.Parapheur.Modeles;
using Partage.Helpers;

namespace Module.Parapheur.Composants.Dossier
{
    public partial class Etape
    {
        /// <summary>
        /// Step being displayed; a null value makes almost every helper below throw.
        /// </summary>
        [Parameter]
        public Modeles.Circuit EtapeEnCours { get; set; }
        
        /// <summary>
        /// Folder containing the step; its `Identifiant` goes to every API call, and it is passed
        /// to `ObtenirActionEtape` to work out the step's action.
        /// </summary>
        [Parameter]
        public Modeles.Parapheur Parapheur { get; set; }

        [Inject]
        public IDialogService DialogService { get; set; }

        [Inject]
        private ClientApi.Dossier DossiersClient { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private HttpClient HttpClient { get; set; }
        
        [Inject]
        private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper{ get; set; }
        
        
        /// <summary>
        /// The default position of -1 is passed to the client unchanged. An empty reply gives a
        /// generic warning, a reply not starting with "http" is shown as the error detail, and
        /// anything else is opened as a URL.
        /// </summary>
        private async Task FaceAFace(int position = -1)
        {
            var url = await DossiersClient.FaceAFace(Parapheur.Identifiant, position);

            if (string.IsNullOrEmpty(url))
            {
                Snackbar.Add($"{Resources.FaceAFaceErreur}", Severity.Warning);
                return;
            }

            // A non-URL reply is shown as text, e.g. "timeout" produces "<FaceAFaceErreur> :
            // timeout".
            if (!url.StartsWith("http"))
            {
                Snackbar.Add($"{Resources.FaceAFaceErreur} : {url}", Severity.Warning);
                return;
            }
            Snackbar.Add($"{Resources.FaceAFaceSucces}", Severity.Success);
            // Calls the browser's global `open` with target "_blank", so the URL opens in a new
            // tab or window.
            JsRuntime.InvokeAsync<object>("open", url, "_blank");
        }

        /// <summary>
        /// Returns inner SVG path markup for Visa and Signature steps; any other step type gets an
        /// empty string, so no glyph is drawn.
        /// </summary>
        private string GetIcon()
        {
            if (EtapeEnCours.Type == Modeles.Circuit.TypeEtape.Visa)
            {
                return
                    "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.2L4.8 12l-1.4 1.4L9 19 21 7l-1.4-1.4L9 16.2z\"/>";
            }

            if (EtapeEnCours.Type == Modeles.Circuit.TypeEtape.Signature)
            {
                return
                    "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";
            }
            return string.Empty;
        }
        
        
        /// <summary>
        /// At most one suffix is added because the two checks cover different actions, e.g. Attente
        /// gives "icon-etape-warning" and Realise keeps "icon-etape".
        /// </summary>
        private string GetClassIcon()
        {
            var action = EtapeEnCours.ObtenirActionEtape(Parapheur);

            var className = "icon-etape";

            if (action is Modeles.Circuit.TypeAction.Refuse or Modeles.Circuit.TypeAction.Erreur or Modeles.Circuit.TypeAction.Annule)
                className += "-error";

            if (action == Modeles.Circuit.TypeAction.Attente) className += "-warning";

            return className;
        }

        /// <summary>
        /// Finds the circuit in `Parapheur.Circuits` with the same `Code` as the step. Pending
        /// signatories are those neither signed nor refused. In parallel order every pending email
        /// is listed, joined by ", ". Otherwise only the first pending one is listed. If no circuit
        /// matches, or nothing is pending in sequential order, the error text is returned.
        /// </summary>
        private string GetToolTipRelancer()
        {
            var idCircuitEnCours = EtapeEnCours.Code;
            var circuit = Parapheur.Circuits.FirstOrDefault(circuit => circuit.Code == idCircuitEnCours);
            if (circuit != null)
            {
                IEnumerable<EtapeActeurExterne> websignataireEnAttentes =
                    circuit.WebSignataires.Where(a => a.IsSigne == false && a.IsRefuse == false);

                // The order is stored as a string, so it is compared with the enum's description
                // text rather than the enum value.
                if (circuit.TypeOrdreSignatureActeurExterne ==
                    TypeOrdreSignatureActeurExterne.Parallele.ToDescription())
                {
                    return $"Relancer : {string.Join(", ", websignataireEnAttentes.Select(a => a.Email))}";
                }

                if (websignataireEnAttentes.Any())
                {
                    return $"Relancer : {websignataireEnAttentes.First().Email}";
                }
            }

            return Resources.RelancerErreurEmail;
        }

        /// <summary>
        /// Uses the same selection as `GetToolTipRelancer` but returns the actors themselves; the
        /// result becomes the dialog's `ActeursARelancer`. Example: signatories [A signed, B
        /// pending, C pending] gives [B, C] in parallel order and [B] otherwise. If no circuit
        /// matches, the list is empty.
        /// </summary>
        private List<EtapeActeurExterne> GetActeursARelancer()
        {
            var idCircuitEnCours = this.EtapeEnCours.Code;
            Modeles.Circuit circuit = this.Parapheur.Circuits.FirstOrDefault(circuit =>
                circuit.Code == idCircuitEnCours);

            if (circuit != null)
            {
                IEnumerable<EtapeActeurExterne> websignataireEnAttentes =
                    circuit.WebSignataires.Where(a => a.IsSigne == false && a.IsRefuse == false);

                if (circuit.TypeOrdreSignatureActeurExterne ==
                    TypeOrdreSignatureActeurExterne.Parallele.ToDescription())
                {
                    return websignataireEnAttentes.ToList();
                }
                else if (websignataireEnAttentes.Any())
                {
                    return new List<EtapeActeurExterne>() { websignataireEnAttentes.First() };
                }
            }

            return new List<EtapeActeurExterne>();
        }

        /// <summary>
        /// Refuse, Erreur and Annule win over the step type; only then are Visa and Signature
        /// checked. If nothing matches, the label stays empty.
        /// </summary>
        private string LibelleTypeEtape()
        {
            String libelle = string.Empty;
            if (EtapeEnCours.ObtenirActionEtape(Parapheur) == Modeles.Circuit.TypeAction.Refuse)
            {
                libelle = "Refuser";
            }
            else if (EtapeEnCours.ObtenirActionEtape(Parapheur) == Modeles.Circuit.TypeAction.Erreur)
            {
                libelle = "Erreur";
            }
            else if (EtapeEnCours.ObtenirActionEtape(Parapheur) == Modeles.Circuit.TypeAction.Annule)
            {
                libelle = "Annuler";
            }
            else if (EtapeEnCours.Type == Modeles.Circuit.TypeEtape.Visa)
            {
                libelle = "Visa";
            }
            else if (EtapeEnCours.Type == Modeles.Circuit.TypeEtape.Signature)
            {
                libelle = "Signature";
            }

            // `MotifRefus` belongs to the folder, so it is appended after any branch, e.g. "Visa :
            // motif". With an empty label it gives " : motif".
            if (!string.IsNullOrEmpty(Parapheur.MotifRefus))
            {
                libelle += " : " + Parapheur.MotifRefus;
            }

            return libelle;
        }
        
        /// <summary>
        /// Public, and this instance is passed to the dialog as `ComposantEtape`. Parallel order
        /// sends position -1. Otherwise the position is the index of the first pending signatory in
        /// `EtapeEnCours.WebSignataires`, e.g. [signed, pending, pending] gives 1. That branch
        /// needs at least one pending signatory, or `First` throws `InvalidOperationException`.
        /// </summary>
        public async Task RelancerActeurExterne()
        {
            var position = EtapeEnCours.TypeOrdreSignatureActeurExterne ==
                           TypeOrdreSignatureActeurExterne.Parallele.ToDescription()
                ? -1
                : EtapeEnCours.WebSignataires.IndexOf(EtapeEnCours.WebSignataires.First(e =>
                    e.IsSigne == false && e.IsRefuse == false));
            var result = await DossiersClient.RelancerActeurExterne(Parapheur.Identifiant, EtapeEnCours.Code, position);

            if (!result)
            {
                Snackbar.Add($"{Resources.RelanceErreur}", Severity.Warning);
                return;
            }

            Snackbar.Add($"{Resources.RelanceSucces}", Severity.Success);
        }

        /// <summary>
        /// The client returns text only on problems: a non-empty result is shown as a warning,
        /// while null or empty counts as success.
        /// </summary>
        private async Task SynchroniserMessage()
        {
            var result = await DossiersClient.SynchroniserMessage(Parapheur.Identifiant);
            if (!string.IsNullOrEmpty(result))
            {
                Snackbar.Add(result, Severity.Warning);
                return;
            }
            Snackbar.Add($"{Resources.SynchroniserSucces}", Severity.Success);
        }

        /// <summary>
        /// For signature steps the label depends on the folder's configured signature kind, not on
        /// the step. Other types use the enum name, e.g. "Visa".
        /// </summary>
        private string ObtenirLibelleTypeEtape(Modeles.Circuit.TypeEtape typeEtape)
        {
            if (typeEtape == Modeles.Circuit.TypeEtape.Signature)
            {
                return ObtenirLibelleSignature(Parapheur.Configuration.Signature);
            }

            return typeEtape.ToString();
        }

        /// <summary>
        /// Any `TypeSignature` other than the three listed falls back to the electronic label.
        /// </summary>
        private string ObtenirLibelleSignature(TypeSignature typeSignature)
        {
            return typeSignature switch
            {
                TypeSignature.Manuscrite => Resources.TypeSignatureManuscrite,
                TypeSignature.Scannee => Resources.TypeSignatureScannee,
                TypeSignature.Horodatee => Resources.TypeSignatureHorodatee,
                _ => Resources.TypeSignatureElectronique
            };
        }

        /// <summary>
        /// Returns true for Attente. Returns false for Realise, or for Refuse/Annule/Erreur once
        /// `DateRealisation` is set. Returns null for everything else, such as a refusal with no
        /// date.
        /// </summary>
        private bool? IsEtapeEnAttente()
        {
            var action = EtapeEnCours.ObtenirActionEtape(Parapheur);
            if (action == Modeles.Circuit.TypeAction.Attente) return true;
            
            if (action == Modeles.Circuit.TypeAction.Realise ||
                (action == Modeles.Circuit.TypeAction.Refuse && !string.IsNullOrEmpty(EtapeEnCours.DateRealisation)) ||
                (action == Modeles.Circuit.TypeAction.Annule && !string.IsNullOrEmpty(EtapeEnCours.DateRealisation)) ||
                (action == Modeles.Circuit.TypeAction.Erreur && !string.IsNullOrEmpty(EtapeEnCours.DateRealisation)))
            {
                return false;
            }

            return null;
        }

        /// <summary>
        /// Uses the same grouping as `IsEtapeEnAttente`: Realise is Success, Attente is Warning, a
        /// dated Refuse/Annule/Erreur is Error, and anything else is Normal.
        /// </summary>
        private Severity GetSeverity()
        {
            var action = EtapeEnCours.ObtenirActionEtape(Parapheur);
            if (action == Modeles.Circuit.TypeAction.Realise)
                return Severity.Success;
            
            if (action == Modeles.Circuit.TypeAction.Attente)
                return Severity.Warning;

            if (new List<Modeles.Circuit.TypeAction>(){Modeles.Circuit.TypeAction.Refuse, Modeles.Circuit.TypeAction.Annule, Modeles.Circuit.TypeAction.Erreur}.Contains(action) && !string.IsNullOrEmpty(EtapeEnCours.DateRealisation))
            {
                return Severity.Error;
            }

            return Severity.Normal;
        }


        /// <summary>
        /// Needs a non-blank description. It is also hidden when a realised or refused step was
        /// acted on by a `Utilisateur` that differs from the step's `Identifiant`.
        /// </summary>
        private bool AfficherToolTip()
        {
            if (string.IsNullOrWhiteSpace(EtapeEnCours.ChaineDescription))
            {
                return false;
            }
            
            var isEtapeExecute = this.EtapeEnCours.ObtenirActionEtape(Parapheur) == Modeles.Circuit.TypeAction.Realise 
                                 || this.EtapeEnCours.ObtenirActionEtape(Parapheur) == Modeles.Circuit.TypeAction.Refuse;
            
            if (isEtapeExecute && this.EtapeEnCours.Utilisateur != this.EtapeEnCours.Identifiant)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The assistant case is checked first, so a refused step with both `Assistant` and
        /// `Delegation` set shows "(par assistant)". Delegation applies to realised or refused
        /// steps when the acting user differs from the step's `Identifiant`.
        /// </summary>
        private string GetLibelleEtapeEnCous()
        {
            if (this.EtapeEnCours.ObtenirActionEtape(Parapheur) == Modeles.Circuit.TypeAction.Refuse && this.EtapeEnCours.Assistant && this.EtapeEnCours.Utilisateur != this.EtapeEnCours.Identifiant)
            {
                return this.EtapeEnCours.UtilisateurLibelle + " (par assistant)";
            }
            var isEtapeExecute = this.EtapeEnCours.ObtenirActionEtape(Parapheur) == Modeles.Circuit.TypeAction.Realise 
                                 || this.EtapeEnCours.ObtenirActionEtape(Parapheur) == Modeles.Circuit.TypeAction.Refuse;
            if (isEtapeExecute && this.EtapeEnCours.Delegation && this.EtapeEnCours.Utilisateur != this.EtapeEnCours.Identifiant)
            {
                return this.EtapeEnCours.UtilisateurLibelle + " (par délégation)";
            }
            
            return this.EtapeEnCours.Libelle;
        }

        /// <summary>
        /// Refuse, Annule and Erreur only get their own sentence when `DateRealisation` is
        /// non-empty; otherwise they fall to the default "Type : Libelle". Realise always uses the
        /// date, even an empty one.
        /// </summary>
        private string GetLibelle()
        {
            var action = EtapeEnCours.ObtenirActionEtape(Parapheur);
            var typeLibelle = ObtenirLibelleTypeEtape(EtapeEnCours.Type);
            // The type label is lowercased, so a Visa step reads "L'étape de visa".
            var libelleEtape = $"L'étape de {typeLibelle.ToLower()}";
            var date = EtapeEnCours.DateRealisation;

            switch (action)
            {
                case Modeles.Circuit.TypeAction.Realise:
                    return $"{libelleEtape} a été réalisée le {date}";
                case Modeles.Circuit.TypeAction.Refuse when !string.IsNullOrEmpty(date):
                    return $"{libelleEtape} a été refusée le {date}";
                case Modeles.Circuit.TypeAction.Annule when !string.IsNullOrEmpty(date):
                    return $"{libelleEtape} a été annulée le {date}";
                case Modeles.Circuit.TypeAction.Erreur when !string.IsNullOrEmpty(date):
                    return $"{libelleEtape} est en erreur {date}";
                case Modeles.Circuit.TypeAction.Attente:
                    return $"En attente de {typeLibelle.ToLower()} depuis le {EtapeEnCours.DateEnAttente}";
                default:
                    return $"{typeLibelle} : {EtapeEnCours.Libelle}";
            }
        }


        /// <summary>
        /// True only when the step has at least one `ActeursExterne` and the folder's `Etat` is
        /// exactly 12.
        /// </summary>
        private bool IsAttenteActeursExternes()
        {
            return this.EtapeEnCours.ActeursExterne != null && this.EtapeEnCours.ActeursExterne.Any() && this.Parapheur.Etat == 12;
        }

        /// <summary>
        /// Does nothing unless `IsAttenteActeursExternes` holds. When `Ui.EstTablette` is set, it
        /// also requires the step to be in Attente. Dialog width is ExtraExtraLarge when
        /// `Ui.EstMobile()` returns true and Medium otherwise.
        /// </summary>
        private async Task AfficherConsultationActeursExternes()
        {
            if (!IsAttenteActeursExternes())
            {
                return;
            }

            if (Ui.EstTablette && this.EtapeEnCours.ObtenirActionEtape(this.Parapheur) != Modeles.Circuit.TypeAction.Attente)
            {
                return;
            }
            
            var options = new DialogOptions
            {
                MaxWidth = Ui.EstMobile() ? MaxWidth.ExtraExtraLarge : MaxWidth.Medium,
                FullWidth = true
            };

            var parameters = new DialogParameters<ConsultationActeursExternes>
            {
                { x => x.ActeursExternes, EtapeEnCours.WebSignataires },
                { x => x.Observateurs, EtapeEnCours.Observateurs },
                { x => x.ActeursARelancer, GetActeursARelancer() },
                { x => x.ComposantEtape, this }
            };

            var dialog = DialogService.Show<ConsultationActeursExternes>("Consultation des Websignataires",
                parameters, options);

            // Waits until the dialog is closed, ignoring its result, so the page's `hideTooltips`
            // function runs only after the dialog is dismissed.
            var result = await dialog.Result;
            await JsRuntime.InvokeVoidAsync("hideTooltips");
        }
    }
}
