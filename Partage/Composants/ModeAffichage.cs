namespace Partage.Composants;

/// <summary>
/// Façons d'afficher un bouton d'action : barre d'outils, menu, icône, carte...
/// </summary>
[Flags]
public enum ModeAffichage
{
    Barre = 1,
    ToolTip = 2,
    Menu = 4,
    MenuItem = 8,
    Icone = 16,
    IconeEtTexte = 32,
    Carte = 64,
    Grille = 128,
    MenuEtBarre = Menu | Barre
}
