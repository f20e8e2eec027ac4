/*
 * Blazor code-behind for a stamp options panel that edits the bound OptionsTampon object in place
 * and raises OptionsTamponChanged after each edit, passing the same instance back to the parent.
 * On init it builds the PDF viewer service URL and the list of selectable image sizes; the markup
 * then uses OpacityImage, TamponnerAnnexe and ChargerImageTampon.
 */
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Partage.Helpers.Extensions;
using Partage.Composants.Helpers;
using Authentification.Store;
using Blazored.SessionStorage;
using Microsoft.JSInterop;
using MudBlazor;
using Module.Actes.Historique.Modeles;
using Microsoft.Extensions.Configuration;

namespace Module.Actes.Composants.Tampon.Composants
{
    public partial class OptionTampon
    {
        private string serviceUrl = string.Empty;

        [Inject]
        private IState<AuthentificationState>? AuthentificationState { get; set; }
        [Inject]
        private ISessionStorageService? SessionStorage { get; set; }
        [Inject]
        private IJSRuntime JsRuntime { get; set; } = null!;
        [Inject]
        private ISnackbar Snackbar { get; set; } = null!;
        [Inject]
        private IConfiguration Configuration { get; set; } = null!;
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = null!;
        [Parameter]
        public Module.Actes.Historique.Modeles.OptionTampon OptionsTampon { get; set; } = new Module.Actes.Historique.Modeles.OptionTampon();
        [Parameter]
        public bool DesactiverOption { get; set; } = false;
        [Parameter]
        public bool DesactiverTamponnerAnnexes { get; set; } = false;
        [Parameter]
        public EventCallback<Module.Actes.Historique.Modeles.OptionTampon> OptionsTamponChanged { get; set; }

        private List<string> listTypePublication = new List<string> { Resources.Publication, Resources.Affichage, Resources.Notification };
        private List<int> listTailleImage = new List<int>();  // Liste des tailles d'image

        protected override Task OnInitializedAsync()
        {
            // Plain concatenation adds no separator, so the configured base URL must already end
            // with a slash.
            serviceUrl = Configuration.ObtenirUrlSocleWeb() + "api/PdfViewer";

            // Builds 20 sizes in ascending order: 10 to 100 in steps of 10, then 150, then 200 to
            // 1000 in steps of 100.
            for (int i = 10; i <= 100; i += 10)
            {
                listTailleImage.Add(i);
            }

            listTailleImage.Add(150);

            for (int i = 200; i <= 1000; i += 100)
            {
                listTailleImage.Add(i);
            }

            return base.OnInitializedAsync();
        }
        /// <summary>
        /// Returns "0.5" when the panel is disabled or the image option is off, and "1" only when
        /// both allow the image.
        /// </summary>
        private string OpacityImage(bool desactive)
        {
            if (desactive)
            {
                return "0.5";
            }
            else if (!OptionsTampon.ActiverImage)
            {
                return "0.5";
            }
            else
            {
                return "1";
            }
        }
        private async Task TamponnerAnnexe(bool value)
        {
            OptionsTampon.TamponnerAnnexes = value;
            await OptionsTamponChanged.InvokeAsync(OptionsTampon); // Pour revenir au parent
        }
        private async Task ChargerImageTampon(InputFileChangeEventArgs e)
        {
            var imageFile = e.File;

            // An empty file is ignored and the parent is not notified.
            if (imageFile.Size <= 0)
            {
                return;
            }

            using (var ms = new MemoryStream())
            {
                // Passing int.MaxValue lifts the default size limit, so the whole file is buffered
                // in memory.
                await imageFile.OpenReadStream(int.MaxValue).CopyToAsync(ms);
                var base64String = Convert.ToBase64String(ms.ToArray());
                // The data URL always declares image/jpg, whatever the uploaded type; the bare
                // base64 is kept separately.
                OptionsTampon.SrcImageTampon = $"data:image/jpg;base64,{base64String}";
                OptionsTampon.SrcImageTampon64 = base64String;

                await OptionsTamponChanged.InvokeAsync(OptionsTampon); // Pour revenir au parent
            }
        }
    }
}
