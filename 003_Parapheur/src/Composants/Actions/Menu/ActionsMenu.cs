using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;

namespace Module.Parapheur.Composants.Actions.Menu;

using Dossier = Module.Parapheur.Modeles.Dossier;

/// <summary>
/// Entrées du menu des actions d'un dossier ouvert (MenuActions) : elles n'agissent pas sur une sélection,
/// le clic est rendu à MenuActions (OnClick), qui ouvre le panneau ou l'aperçu voulu.
/// </summary>
public abstract class ActionMenu : BoutonAction<Dossier>
{
    protected ActionMenu(string libelle, string icone)
    {
        Libelle = libelle;
        Icone = icone;
        VerifierPresenceDossiers = false;
    }
}

public class Informations() : ActionMenu(Resources.Informations, Icons.Material.Outlined.Info);

public class Messages() : ActionMenu(Resources.Messages, Icons.Material.Outlined.Message)
{
    /// <summary>Nombre de messages du dossier, montré à côté du libellé.</summary>
    [Parameter] public object BadgeDataMessage { get; set; }

    protected override void OnParametersSet() =>
        Libelle = BadgeDataMessage is null ? Resources.Messages : $"{Resources.Messages} ({BadgeDataMessage})";
}

public class MotsClefs() : ActionMenu(Resources.MotsClefs, Icons.Material.Outlined.Label);

public class Acteurs() : ActionMenu(Resources.PreparerTitreActeur, Icons.Material.Outlined.People);

public class PlacerSignature() : ActionMenu(Resources.PlacerSignature, Icons.Material.Outlined.Draw);

public class Annoter() : ActionMenu(Resources.Annoter, Icons.Material.Outlined.Edit);

public class DemandeManuscrite() : ActionMenu(Resources.DemandeManuscrite, Icons.Material.Outlined.HistoryEdu);
