/*
 * Actions a document menu can offer, from downloading to replacing.
 */
namespace Module.Parapheur.Modeles
{
    public enum ActionMenuDocument
    {
        Telecharger,
        TelechargerAvecQrCode,
        OuvrirInformations,
        Modifier,
        Supprimer,
        Remplacer
    }
}
