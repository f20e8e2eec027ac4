/*
 * Builds a Fichier from a web address: the user gives an http or https URL and a file name, and
 * validating closes the dialog with both. After the first render the dialog reads the clipboard
 * through a JavaScript function, and if it holds a valid URL the fields are filled without any
 * error message. A URL entry fills in the name from the URL's last segment when no name is set.
 * Both entries then go through the name check, which decodes the name and enables the button, and
 * the extension check, which disables the button again when the URL has no extension.
 */
using System.Text;
using System.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Module.Parapheur.Helpers;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Preparer
{
    public class DialogFichierUrl : ComponentBase
    {
        private const string IconeFermer = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";

        [Inject] private IJSRuntime JsRuntime { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }
        /// <summary>
        /// Starts true, so the validate button stays disabled until a non-empty name passes the
        /// checks.
        /// </summary>
        private bool desactiverBouton = true;
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
        private string libellefichier;
        
        [Parameter] public string LibelleFichier
        {
            get { return libellefichier; }
            set
            {
                // The equality guard raises the change callback only when the value really
                // differs, so a parent pushing the same value back does not trigger it again.
                if (libellefichier == value)
                {
                    return;
                }
                libellefichier = value;
                LibelleFichierChanged.InvokeAsync(value);
            }
        }
        [Parameter] public EventCallback<string> LibelleFichierChanged { get; set; }
        
        private string urlFichier;
        [Parameter] public string UrlFichier
        {
            get { return urlFichier; }
            set
            {
                if (urlFichier == value)
                {
                    return;
                }
                urlFichier = value;
                UrlFichierChanged.InvokeAsync(value);
            }
        }
        [Parameter] public EventCallback<string> UrlFichierChanged { get; set; }

        /// <summary>
        /// Resets the button to disabled first, so only a non-empty name can enable it, and the
        /// extension check that follows can disable it again.
        /// </summary>
        public void VerificationNomFichier(string libelle)
        {
            desactiverBouton = true;
            if (!string.IsNullOrEmpty(libelle))
            {
                // Decodes the name as ISO-8859-1: "rapport%20final.pdf" becomes "rapport
                // final.pdf", "%E9" becomes "é", and "+" becomes a space.
                LibelleFichier = HttpUtility.UrlDecode(libelle, Encoding.GetEncoding("ISO-8859-1"));
                desactiverBouton = false;
            }
            VerificationExtension();
            StateHasChanged();
        }

        /// <summary>
        /// afficherErreur is false for clipboard content, so non-URL text there is ignored
        /// silently. An empty value returns at once and leaves everything as it was.
        /// </summary>
        protected void ChangementLibelle(string url, bool afficherErreur = true)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            // Only absolute URLs with an http or https scheme pass; a relative "docs/a.pdf" or an
            // "ftp:" address is rejected.
            bool urlHttps = Uri.TryCreate(url, UriKind.Absolute, out Uri uriResult)
                        && uriResult.Scheme == Uri.UriSchemeHttps;
            bool urlHttp = Uri.TryCreate(url, UriKind.Absolute, out uriResult)
                        && uriResult.Scheme == Uri.UriSchemeHttp;
            if (!urlHttps && !urlHttp)
            {
                if (!afficherErreur)
                {
                    return;
                }
                Snackbar.Add(Resources.PreparerDepotUrlErreurFormat, Severity.Error);
                desactiverBouton = true;
                return;
            }
            UrlFichier = url;
            // A name the user already entered is kept when the URL changes; only an empty name is
            // filled in from the URL.
            if (string.IsNullOrEmpty(LibelleFichier))
            {
                // The last "/" segment, cut at the first "?": a URL ending in
                // "/docs/rapport.pdf?v=2" gives "rapport.pdf".
                var libelle = url.Split("/").Last().Split("?").First();
                LibelleFichier = libelle;
            }
            VerificationNomFichier(LibelleFichier);
            VerificationExtension();
            StateHasChanged();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            try
            {
                if (firstRender)
                {
                    // Reads the clipboard once, after the first render, when JavaScript calls can
                    // be made. A failed read, such as a refused clipboard permission, is caught
                    // below and reported as an information message.
                    var valeurPressePapier = await JsRuntime.InvokeAsync<string>("getClipBoardValue");
                    ChangementLibelle(valeurPressePapier, false);
                }
                await base.OnAfterRenderAsync(firstRender);
            }
            catch (Exception e)
            {
                Snackbar.Add(Resources.PreparerDepotUrlErreurPast, Severity.Info);
                Console.WriteLine(e);
            }
        }
        
        private void Cancel() => MudDialog.Cancel();
        
        private void Submit()
        {
           TraitementFichier();
        }
        
        private void TraitementFichier()
        {
            // If the name has no extension, the extension of the URL without its query is
            // appended: name "rapport" with URL ".../rapport.pdf?v=2" becomes "rapport.pdf".
            if (string.IsNullOrEmpty(Path.GetExtension(LibelleFichier)))
            {
                LibelleFichier += Path.GetExtension(UrlFichier.Split("?").First());
            }

            var fichierCree = new Fichier
            {
                UrlFichier = UrlFichier,
                Libelle = LibelleFichier
            };
            // Unlike the rename dialog, the result here is a Fichier object, not a string.
            MudDialog.Close(DialogResult.Ok(fichierCree));
        }
        
        private void VerificationExtension()
        {
            // The extension is taken from the full URL, query included. ".../rapport.pdf?v=2"
            // yields ".pdf?v=2", which passes, while ".../telecharger?id=3" has no dot after the
            // last "/" and yields an empty value. A URL that is not set yet also counts as having
            // no extension.
            var extension = Path.GetExtension(UrlFichier);
            if (string.IsNullOrEmpty(extension))
            {
                Snackbar.Add("Le fichier ne possède pas d'extension, impossible de continuer", Severity.Warning);
                // This only ever disables the button. Because it runs after
                // VerificationNomFichier, a missing extension wins over a valid name.
                desactiverBouton = true;
                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<CustomDialogTitle>(2);
                titre.AddAttribute(3, "MudDialog", MudDialog);
                titre.AddAttribute(4, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
                titre.CloseComponent();
            }));
            builder.AddAttribute(5, "DialogContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudItem>(6);
                contenu.AddAttribute(7, "xs", 12);
                contenu.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(9);
                    // Typed URLs are checked with error messages on, unlike the clipboard path.
                    item.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<string>(this, v => ChangementLibelle(v, true)));
                    item.AddAttribute(11, "Value", UrlFichier);
                    item.AddAttribute(12, "Label", Resources.PreparerUrlFichier);
                    item.AddAttribute(13, "Variant", Variant.Text);
                    item.AddAttribute(14, "Class", "mb-4");
                    item.AddAttribute(15, "Required", true);
                    item.AddAttribute(16, "RequiredError", PartageResources.SaisieObligatoire);
                    item.CloseComponent();
                }));
                contenu.CloseComponent();
                contenu.OpenComponent<MudItem>(17);
                contenu.AddAttribute(18, "xs", 12);
                contenu.AddAttribute(19, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTextField<string>>(20);
                    // Editing the name also reruns the extension check on the current URL.
                    item.AddAttribute(21, "ValueChanged", EventCallback.Factory.Create<string>(this, l => VerificationNomFichier(l)));
                    item.AddAttribute(22, "Value", LibelleFichier);
                    item.AddAttribute(23, "Label", Resources.PreparerNomFichierUrl);
                    item.AddAttribute(24, "Variant", Variant.Text);
                    item.AddAttribute(25, "Class", "mb-4");
                    item.AddAttribute(26, "Required", true);
                    item.AddAttribute(27, "RequiredError", PartageResources.SaisieObligatoire);
                    item.CloseComponent();
                }));
                contenu.CloseComponent();
            }));
            builder.AddAttribute(28, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<IconBouton>(29);
                actions.AddAttribute(30, "Variant", Variant.Filled);
                actions.AddAttribute(31, "Libelle", Resources.PreparerTerminerActeurExterne);
                actions.AddAttribute(32, "Type", IconBouton.TypeBouton.Principal);
                actions.AddAttribute(33, "OnClick", EventCallback.Factory.Create(this, Submit));
                // Mirrors desactiverBouton, which is set by the name, URL and extension checks.
                actions.AddAttribute(34, "Disabled", desactiverBouton);
                actions.CloseComponent();
                actions.OpenComponent<IconBouton>(35);
                actions.AddAttribute(36, "Libelle", Resources.PreparerRetourActeurExterne);
                actions.AddAttribute(37, "Type", IconBouton.TypeBouton.Tertiaire);
                actions.AddAttribute(38, "Icon", IconeFermer);
                actions.AddAttribute(39, "OnClick", EventCallback.Factory.Create(this, Cancel));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
