/*
 * Turns a facture state number into its label, SVG icon and MudBlazor color. Labels come from a
 * fixed table with a generic fallback. Icon and color use the same split into refusal, completed
 * and waiting states, and all other numbers fall to a default.
 */
using Module.Facture.Modeles;
using MudBlazor;

namespace Module.Facture.Helpers
{
    /// <summary>
    /// Libellés, icônes et couleurs des états d'une facture.
    /// Factures préparées et envoyées : 1 à 12 ; factures reçues : 111 à 128 (les états pairs sont les demandes
    /// transmises à la plateforme et pas encore prises en compte).
    /// </summary>
    public static class Etat
    {
        /// <summary>
        /// Inner markup of 24×24 SVG icons, each opening with an unfilled full-size square ahead of
        /// the drawn shape.
        /// </summary>
        private const string IconeAttente = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.5 2 2 6.5 2 12s4.5 10 10 10 10-4.5 10-10S17.5 2 12 2zm4.2 14.2L11 13V7h1.5v5.2l4.5 2.7-.8 1.3z\"/>";
        private const string IconeValide = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>";
        private const string IconeRefus = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm5 11H7v-2h10v2z\"/>";
        private const string IconeFacture = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M14 2H6c-1.1 0-2 .9-2 2v16c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V8l-6-6zm2 16H8v-2h8v2zm0-4H8v-2h8v2zm-3-5V3.5L18.5 9H13z\"/>";

        /// <summary>
        /// Keys are unique but labels repeat (6 and 111, 9 and 115, 10 and 117, 11 and 127), so a
        /// label does not identify one state. The Resources values are read once, when the class is
        /// first used.
        /// </summary>
        private static readonly Dictionary<int, string> libelles = new()
        {
            { 1, Resources.Brouillon },
            { 2, Resources.EnAttenteDepot },
            { 3, Resources.Deposee },
            { 4, Resources.EnAttenteAcheminement },
            { 5, Resources.Acheminement },
            { 6, Resources.MiseADisposition },
            { 7, Resources.ACompleter },
            { 8, Resources.Completee },
            { 9, Resources.Rejetee },
            { 10, Resources.Suspendue },
            { 11, Resources.MiseEnPaiement },
            { 12, Resources.Archivee },
            { 111, Resources.MiseADisposition },
            { 112, Resources.EnAttenteValidation },
            { 113, Resources.ARecycler },
            { 114, Resources.EnAttenteDeMiseARecycler },
            { 115, Resources.Rejetee },
            { 116, Resources.EnAttenteDeRejet },
            { 117, Resources.Suspendue },
            { 118, Resources.EnAttenteDeSuspension },
            { 119, Resources.ServiceFait },
            { 120, Resources.EnAttenteDeMiseEnServiceFait },
            { 121, Resources.Mandatee },
            { 122, Resources.EnAttenteDeMandat },
            { 123, Resources.MiseADispoComptable },
            { 124, Resources.EnAttenteDeMiseADispoComptable },
            { 125, Resources.Comptabilisee },
            { 126, Resources.EnAttenteDeCompta },
            { 127, Resources.MiseEnPaiement },
            { 128, Resources.EnAttenteDeMiseEnPaiement },
        };

        /// <summary>
        /// Unknown numbers, such as 42, give the EtatDossier text followed by a space and the
        /// number.
        /// </summary>
        public static string ObtenirLibelle(int etat) => libelles.TryGetValue(etat, out string libelle) ? libelle : Resources.EtatDossier + " " + etat;

        public static string ObtenirLibelle(Dossier dossier) => ObtenirLibelle(dossier.Etat);

        /// <summary>
        /// Arms are tried in order. The first two take 113, 115, 117 and the odd numbers 119 to
        /// 127, so the guarded range only adds the even numbers 114 to 128. For example, 116 gives
        /// the waiting icon, while 6 and 8, even but outside that arm, fall to the default like 1,
        /// 3, 5, 7 and 111.
        /// </summary>
        public static string ObtenirIcone(this int etat) => etat switch
        {
            9 or 10 or 113 or 115 or 117 => IconeRefus,
            11 or 12 or 119 or 121 or 123 or 125 or 127 => IconeValide,
            2 or 4 or 112 or >= 114 and <= 128 when etat % 2 == 0 => IconeAttente,
            _ => IconeFacture
        };

        /// <summary>
        /// Same arms as ObtenirIcone, so a state's color matches its icon; change both together.
        /// </summary>
        public static Color ObtenirCouleur(Dossier dossier) => dossier.Etat switch
        {
            9 or 10 or 113 or 115 or 117 => Color.Error,
            11 or 12 or 119 or 121 or 123 or 125 or 127 => Color.Success,
            2 or 4 or 112 or >= 114 and <= 128 when dossier.Etat % 2 == 0 => Color.Warning,
            _ => Color.Info
        };
    }
}
