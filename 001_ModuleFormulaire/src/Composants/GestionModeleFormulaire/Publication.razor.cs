/*
 * Renders the publication tab of a form model editor: a publish switch, a lock switch and, once
 * published, the public URL and an embed snippet with copy buttons, followed by a custom CSS
 * editor. All state lives on the ModeleFormulaire of the cascaded GestionModeleFormulaire, which
 * the handlers change directly. Publishing fetches a token from the API client when none exists,
 * and both the URL and the snippet are built from that token. The CSS editor is a transparent
 * textarea layered over a highlighted pre block. JavaScript functions called through IJSRuntime
 * keep the two in step on input, scroll, keydown and after each render.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Module.Formulaire.ClientApi;
using Partage.Helpers.Extensions;

namespace Module.Formulaire.Composants.GestionModeleFormulaire;

public class Publication : ComponentBase
{
    [Inject]
    public IConfiguration Configuration { get; set; }
    /// <summary>
    /// Every handler and render fragment reads GestionModeleFormulaire.ModeleFormulaire, and
    /// BuildRenderTree dereferences it without a null check, so it must be present when this
    /// component renders.
    /// </summary>
    [CascadingParameter]
    public GestionModeleFormulaire GestionModeleFormulaire { get; set; }

    /// <summary>
    /// Combines configuration with "Form/{token}" to build an absolute URL. A null token
    /// interpolates as an empty string, so the path then ends in "Form/".
    /// </summary>
    private string UrlFormulaire()
    {
        return Configuration.ObtenirUrlAbsolue($"Form/{GestionModeleFormulaire.ModeleFormulaire.Token}");
    }

    /// <summary>
    /// Same URL with "/true" appended, for example a token abc gives ".../Form/abc/true".
    /// </summary>
    private string UrlIframeFormulaire()
    {
        return UrlFormulaire() + "/true";
    }

    /// <summary>
    /// The snippet holds an inline script that listens for window message events. When
    /// e.data.resizeMe is set, it makes the element with id iframeIxFormulaire visible and sets its
    /// height to that value. An iframe with that same id follows, pointing at UrlFormulaire, so the
    /// two ids must match.
    /// </summary>
    private string IframeFormulaire()
    {
        return @"<script>function rixform(){window.addEventListener(""message"",function(e){if(e.data.resizeMe){var i=document.getElementById(""iframeIxFormulaire"");i.style.visibility=""visible"",i.height=e.data.resizeMe}})}rixform();</script>" + "\n" + @"<iframe id=""iframeIxFormulaire"" src=""" + UrlFormulaire() + @""" scrolling=""no"" frameborder=""0"" style=""width: 100%;"" ></iframe>";
    }

    [Inject]
    public IJSRuntime JsRuntime { get; set; }
    [Inject]
    public ISnackbar Snackbar { get; set; }

    [Inject]
    public ModeleFormulaire ClientModeleFormulaire { get; set; }

    /// <summary>
    /// After every render, Prism re-highlights the snippet and editor, and setCustomCssSize adjusts
    /// the editor. Only on the first render is the saved CustomCss pushed into the editor, so the
    /// highlight layer shows existing CSS. The null-conditional chain skips that step when there is
    /// no model.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        await JsRuntime.InvokeVoidAsync("Prism.highlightAll");
        
        await JsRuntime.InvokeVoidAsync("setCustomCssSize");
        if (firstRender)
        {
            if (!string.IsNullOrEmpty(GestionModeleFormulaire?.ModeleFormulaire?.CustomCss))
            {
                await JsRuntime.InvokeVoidAsync("updatePublicationCss", GestionModeleFormulaire.ModeleFormulaire.CustomCss);
            }
        }
    }

    /// <summary>
    /// The clipboard call's task is not awaited, so the success message is added without waiting
    /// for the browser.
    /// </summary>
    private void CopierUrl()
    {
        JsRuntime.InvokeVoidAsync("writeToClipboard", UrlFormulaire());
        Snackbar.Add("Url copié dans le presse papier", Severity.Success);
    }

    private void CopierIntegration()
    {
        JsRuntime.InvokeVoidAsync("writeToClipboard", IframeFormulaire());
        Snackbar.Add("Intégration copié dans le presse papier", Severity.Success);
    }

    /// <summary>
    /// Publishing with no token requests one from GenererToken, while publishing with an existing
    /// token keeps it. Unpublishing clears the token unless HasBeenLocked is set, in which case the
    /// token, and with it the public URL, survives. The next publish of an unlocked model therefore
    /// gets a fresh token and URL.
    /// </summary>
    private async Task OnClickPublish(bool value)
    {
        GestionModeleFormulaire.ModeleFormulaire.IsPublish = value;
        if (GestionModeleFormulaire.ModeleFormulaire.IsPublish)
        {
            if (string.IsNullOrEmpty(GestionModeleFormulaire.ModeleFormulaire.Token))
            {
                GestionModeleFormulaire.ModeleFormulaire.Token = await ClientModeleFormulaire.GenererToken();
            }
        }
        else
        {
            if (!GestionModeleFormulaire.ModeleFormulaire.HasBeenLocked)
            {
                GestionModeleFormulaire.ModeleFormulaire.Token = null;
            }
        }
        Console.WriteLine("Token: "+GestionModeleFormulaire.ModeleFormulaire.Token);
    }

    /// <summary>
    /// Bound to the textarea's oninput. The raw text goes to JavaScript for highlighting first,
    /// then becomes the model's CustomCss. e.Value is used without a null check.
    /// </summary>
    private void OnChangeCss(ChangeEventArgs e)
    {
        JsRuntime.InvokeVoidAsync("updatePublicationCss", e.Value.ToString());
        GestionModeleFormulaire.ModeleFormulaire.CustomCss = e.Value.ToString();
    }

    /// <summary>
    /// Keeps the highlight layer scrolled in line with the textarea above it.
    /// </summary>
    private void OnScrollCss(EventArgs e)
    {
        JsRuntime.InvokeVoidAsync("sync_scroll");
    }

    /// <summary>
    /// Read by AddEventPreventDefaultAttribute in RenderEditeurCss, so its value at render time
    /// decides whether keydown defaults are suppressed.
    /// </summary>
    bool preventDefault = true;

    /// <summary>
    /// For Tab, check_tab receives the event, and the textarea's value is then read back from the
    /// page into CustomCss so the model matches the element. The flag ends false after every
    /// keydown.
    /// </summary>
    private async Task OnKeyDown(KeyboardEventArgs e)
    {
        if (e.Key == "Tab")
        {
            preventDefault = true;
            await JsRuntime.InvokeVoidAsync("check_tab",e);
            GestionModeleFormulaire.ModeleFormulaire.CustomCss = await JsRuntime.InvokeAsync<string>("getValuePublicationCss");
        }
        preventDefault = false;
    }

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor can match elements between renders. The
    /// conditional block keeps its own numbers 3–5 whether or not it is emitted.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "Class", "h-100 d-flex flex-column");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudItem>(0);
            contenu.AddAttribute(1, "Class", "flex-grow-0");
            contenu.AddAttribute(2, "ChildContent", RenderEtatPublication());
            contenu.CloseComponent();

            // The URL and snippet depend on the token, which only exists once the model is
            // published.
            if (GestionModeleFormulaire.ModeleFormulaire.IsPublish)
            {
                contenu.OpenComponent<MudItem>(3);
                contenu.AddAttribute(4, "Class", "flex-grow-0");
                contenu.AddAttribute(5, "ChildContent", RenderIntegration());
                contenu.CloseComponent();
            }

            contenu.OpenComponent<MudItem>(6);
            contenu.AddAttribute(7, "Class", "pt-4 flex-grow-0");
            contenu.AddAttribute(8, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, "Style du formulaire ( facultatif ) :")));
            contenu.CloseComponent();

            contenu.OpenComponent<MudItem>(9);
            contenu.AddAttribute(10, "id", "customCssContainer");
            contenu.AddAttribute(11, "Class", "flex-grow-1 d-flex flex-column");
            contenu.AddAttribute(12, "ChildContent", RenderEditeurCss());
            contenu.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(3, StyleComposant);
    }

    /// <summary>
    /// The publish switch routes through OnClickPublish so token handling runs. The lock switch
    /// sits inside a tooltip explaining that locking cannot be undone.
    /// </summary>
    private RenderFragment RenderEtatPublication() => builder =>
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, "Pour pouvoir accéder à votre formulaire, vous devez d'abord le publier.")));
        builder.CloseComponent();

        builder.OpenComponent<MudSwitch<bool>>(2);
        builder.AddAttribute(3, "Color", Color.Primary);
        builder.AddAttribute(4, "Value", GestionModeleFormulaire.ModeleFormulaire.IsPublish);
        builder.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<bool>(this, OnClickPublish));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, "Publié")));
        builder.CloseComponent();

        builder.OpenComponent<MudTooltip>(7);
        // Without a lock, the hidden-tooltip class is applied and the tooltip content renders
        // empty.
        builder.AddAttribute(8, "Class", GestionModeleFormulaire.ModeleFormulaire.HasBeenLocked ? "" : "hidden-tooltip");
        builder.AddAttribute(9, "TooltipContent", (RenderFragment)(infobulle =>
        {
            if (GestionModeleFormulaire.ModeleFormulaire.HasBeenLocked)
            {
                infobulle.OpenComponent<MudItem>(0);
                infobulle.AddAttribute(1, "Style", "max-width:300px;");
                infobulle.AddAttribute(2, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, "Le verrouillage est irréversible. Si vous souhaitez modifier ce modèle, veuillez en faire une copie et modifier la copie")));
                infobulle.CloseComponent();
            }
        }));
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(verrou =>
        {
            verrou.OpenComponent<MudSwitch<bool>>(0);
            verrou.AddAttribute(1, "Color", Color.Primary);
            // Once HasBeenLocked is true the lock switch is disabled. Before that, IsLock toggles
            // freely and only IsLock is written here.
            verrou.AddAttribute(2, "Disabled", GestionModeleFormulaire.ModeleFormulaire.HasBeenLocked);
            verrou.AddAttribute(3, "Value", GestionModeleFormulaire.ModeleFormulaire.IsLock);
            verrou.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool valeur) =>
            {
                GestionModeleFormulaire.ModeleFormulaire.IsLock = valeur;
            }));
            verrou.AddAttribute(5, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, "Verrouillé")));
            verrou.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Shows the read-only URL field and the embed snippet, each with a copy button wired to the
    /// matching clipboard handler.
    /// </summary>
    private RenderFragment RenderIntegration() => builder =>
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "Class", "d-flex pt-2");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(ligne =>
        {
            ligne.OpenComponent<MudTextField<string>>(0);
            ligne.AddAttribute(1, "Class", "template-renommage");
            ligne.AddAttribute(2, "Value", UrlFormulaire());
            ligne.AddAttribute(3, "Label", "Url du formulaire :");
            ligne.AddAttribute(4, "ReadOnly", true);
            ligne.AddAttribute(5, "Variant", Variant.Text);
            ligne.CloseComponent();

            ligne.OpenComponent<Partage.Composants.IconBouton>(6);
            ligne.AddAttribute(7, "Libelle", "Copier le code");
            ligne.AddAttribute(8, "RootClass", "mt-auto pl-2");
            ligne.AddAttribute(9, "OnClick", EventCallback.Factory.Create(this, CopierUrl));
            ligne.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(3);
        builder.AddAttribute(4, "Class", "pt-4");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(bloc =>
        {
            bloc.OpenComponent<MudItem>(0);
            bloc.AddAttribute(1, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, "Afin d'intégrer le formulaire sur un distant veuillez utiliser le code ci-dessous :")));
            bloc.CloseComponent();

            bloc.OpenComponent<MudItem>(2);
            bloc.AddAttribute(3, "Class", "d-flex");
            bloc.AddAttribute(4, "ChildContent", (RenderFragment)(ligne =>
            {
                ligne.OpenComponent<MudItem>(0);
                ligne.AddAttribute(1, "Style", "flex: 1 0 1px;");
                ligne.AddAttribute(2, "ChildContent", (RenderFragment)(code =>
                {
                    code.OpenElement(0, "pre");
                    code.AddAttribute(1, "class", "w-100");
                    code.OpenElement(2, "code");
                    code.AddAttribute(3, "class", "language-javascript code-iframe-formulaire");
                    // AddContent HTML-encodes the text, so the snippet is displayed as code rather
                    // than run. Prism highlights it after render.
                    code.AddContent(4, IframeFormulaire());
                    code.CloseElement();
                    code.CloseElement();
                }));
                ligne.CloseComponent();

                ligne.OpenComponent<Partage.Composants.IconBouton>(3);
                ligne.AddAttribute(4, "Libelle", "Copier le code");
                ligne.AddAttribute(5, "RootClass", "mt-auto flex-grow-0 pl-2 root-bouton-integration");
                ligne.AddAttribute(6, "OnClick", EventCallback.Factory.Create(this, CopierIntegration));
                ligne.CloseComponent();
            }));
            bloc.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// The textarea with id editing and the pre with id highlighting occupy the same space. The
    /// JavaScript functions and StyleComposant both locate them by these ids.
    /// </summary>
    private RenderFragment RenderEditeurCss() => builder =>
    {
        builder.OpenElement(0, "textarea");
        builder.AddAttribute(1, "class", "flex-grow-1");
        builder.AddAttribute(2, "id", "editing");
        builder.AddAttribute(3, "spellcheck", "false");
        builder.AddAttribute(4, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChangeCss));
        builder.AddAttribute(5, "onscroll", EventCallback.Factory.Create<EventArgs>(this, OnScrollCss));
        builder.AddAttribute(6, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyDown));
        builder.AddEventPreventDefaultAttribute(7, "onkeydown", preventDefault);
        builder.AddContent(8, GestionModeleFormulaire.ModeleFormulaire.CustomCss);
        builder.CloseElement();
        // The highlighting-content element starts empty and is filled by updatePublicationCss.
        builder.AddMarkupContent(9, "<pre class=\"flex-grow-1\" id=\"highlighting\" aria-hidden=\"true\"><code class=\"language-css\" id=\"highlighting-content\"></code></pre>");
    };

    /// <summary>
    /// The editing textarea has transparent text and a visible caret and sits above the
    /// highlighting pre (z-index 1 against 0). Both share absolute position, padding, font, line
    /// height and tab size so characters line up, and changing these metrics on only one of them
    /// would misalign the caret and the highlighted text.
    /// </summary>
    private const string StyleComposant = @"<style>
    .code-iframe-formulaire, .custom-css {
        white-space: pre-wrap !important;
    }

    .root-bouton-integration {
        margin: 0.5em 0;
    }

    #editing, #highlighting {
        margin: 0;
        padding: 10px;
        border: 0;
        min-height: 150px;
        white-space: pre-wrap !important;
        position: absolute;
        overflow: auto;
        white-space: nowrap;
        resize: none;
    }

        #editing, #highlighting, #highlighting * {
            font-size: 12pt;
            font-family: monospace;
            line-height: 20pt;
        }

    #editing {
        z-index: 1;
    }

    #highlighting {
        z-index: 0;
    }

    #editing {
        color: transparent;
        background: transparent;
        caret-color: white;
    }

    #editing, #highlighting, #highlighting * {
        tab-size: 2;
    }
</style>";

    [Inject]
    private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
}
