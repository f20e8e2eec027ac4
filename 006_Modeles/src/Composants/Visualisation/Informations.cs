using Microsoft.AspNetCore.Components;
using Module.Helios.Modeles;
using MudBlazor;
using Partage.Helpers;

namespace Module.Helios.Composants.Visualisation;
/// <summary>
/// Composant informations.
/// </summary>
public partial class Informations
{
    /// <summary>
    /// Element modification nature.
    /// </summary>
    string nature = string.Empty;
    /// <summary>
    /// Element modification numero.
    /// </summary>
    string numero = string.Empty;
    /// <summary>
    /// identifiant du message.
    /// </summary>
    int idMsg = 0;

    /// <summary>
    /// Code budget.
    /// </summary>
    string codeBudget = string.Empty;

    /// <summary>
    /// Code collectivite.
    /// </summary>
    string codeCollectivite = string.Empty;

    /// <summary>
    /// Identifiant poste.
    /// </summary>
    string identifiantPoste = string.Empty;

    /// <summary>
    /// Document visualisé.
    /// </summary>
    [Parameter]
    public DocumentHelios Document { get; set; } = new DocumentHelios();

    /// <summary>
    /// Liste des domaines.
    /// </summary>
    [Parameter]
    public List<Domaine> Domaines { get; set; } = new List<Domaine>();

    /// <summary>
    /// Liste des dossiers.
    /// </summary>
    [Parameter]
    public List<Dossier> Dossiers { get; set; } = new List<Dossier>();

    /// <summary>
    /// Evènement quand modification d'un dossier.
    /// </summary>
    [Parameter]
    public EventCallback<List<Dossier>> DossiersChanged { get; set; }

    /// <summary>
    /// Dossier sélectionné.
    /// </summary>
    [Parameter]
    public Dossier DossierSelectionne { get; set; }

    /// <summary>
    /// Dossiers sélectionné (coché).
    /// </summary>
    public List<Dossier> DossiersSelectionnes
    {
        get
        {
            // Rebuilt from the Selectionne flags on each access.
            return Dossiers.Where(d => d.Selectionne).ToList();
        }
    }

    /// <summary>
    /// Etat du dossier.
    /// </summary>
    [Parameter]
    public EtatDossier EtatDossier { get; set; }

    /// <summary>
    /// Détecte les caractères invalides pour les champs éditable gristab.
    /// </summary>
    /// <param name="s">chaîne à tester.</param>
    /// <returns>Résultat du test.</returns>
    public static bool DetectInvalidChars(string s)
    {
        // Returns true if any character is outside digits, unaccented ASCII letters and the listed
        // symbols. German umlauts and ß pass, but other accented letters such as é fail. An empty
        // string returns false, and a null string throws.
        return s.Any(ch => !"\r\n\t .,;:-_!\"'?()[]{}&%$§=*+~#@|<>äöüÄÖÜß/\\^€".Contains(ch) && (ch < '0' || ch > '9') &&
                                               (ch < 'a' || ch > 'z') &&
                                               (ch < 'A' || ch > 'Z'));
    }

    /// <inheritdoc/>
    protected override async Task OnParametersSetAsync()
    {
        // A non-empty nature means the fields were already loaded, so later parameter updates keep
        // the user's edits. Fields load only in the Preparer state. If DossierSelectionne.Nature
        // is empty, they are reloaded on every update.
        if (Document is null || DossierSelectionne is null || !string.IsNullOrEmpty(nature))
        {
            return;
        }
        if (EtatDossier == EtatDossier.Preparer)
        {
            numero = string.Empty;
            nature = string.Empty;
            identifiantPoste = string.Empty;
            codeCollectivite = 0.ToString();
            codeBudget = string.Empty;
            numero = Document.Entete.Numero;
            nature = DossierSelectionne.Nature;
            identifiantPoste = Document.Entete.IdentifiantPoste;
            codeCollectivite = Document.Entete.CodeCollectivite;
            codeBudget = Document.Entete.CodeBudget;
        }
        var dossierIds = DossiersSelectionnes.Select(dossier => dossier.Identifiant).ToList();
        idMsg = 0;
        // Messages are saved under the first checked dossier's identifier, or 0 when no dossier is
        // checked.
        idMsg = dossierIds.FirstOrDefault();
        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Class pour champs informations.
    /// </summary>
    /// <param name="cssClass">Class supplémentaire.</param>
    /// <returns>Class pour le composant champ d'informations.</returns>
    private string ClassChampInfo(string cssClass = "")
    {
        // On mobile the supplied cssClass is ignored.
        return Ui.EstMobile() ? "champ-info-mobile" : cssClass;
    }

    /// <summary>
    /// Méthode permettant d'enregistrer les mises à jour des informations.
    /// </summary>
    /// <returns>Résultat de l'enregistrement des informations.</returns>
    private async Task<bool> EnregistrerInformations()
    {
        // The edited values are written into the shared Document before the call, so they stay
        // there even when the save fails.
        Document.Entete.Numero = numero;
        Document.Entete.IdentifiantPoste = identifiantPoste;
        Document.Entete.CodeCollectivite = codeCollectivite;
        Document.Entete.CodeBudget = codeBudget;
        var informations = new Modeles.Informations
        {
            Emetteur = Document.Emetteur,
            Entete = Document.Entete,
            PiecesJointes = Document.PiecesJointes,
            Recepteur = Document.Recepteur,
        };
        var result = await ClientPreparer.EnregistrerInformations(idMsg, informations);
        if (!result)
        {
            // On failure the user sees an error and the method returns false.
            Snackbar.Add(string.Format(Resources.ErreurEnregistrement), Severity.Error);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Méthode permettant d'obtenir l'heuteur de la grid informations.
    /// </summary>
    /// <returns>la height du tableau.</returns>
    private string HeightGridInfo()
    {
        return Ui.EstMobile() ? "100%" : "83vh";
    }
}
