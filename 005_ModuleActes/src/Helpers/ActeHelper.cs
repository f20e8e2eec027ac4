/*
 * Translates a two-letter act nature code into its localized label from Resources through one
 * static switch; the match is exact and case-sensitive, so lowercase codes fall through.
 */
using MudBlazor;
using Partage.Composants.Helpers;
using Module.Actes.ClientApi;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;

namespace Module.Actes.Helpers
{
    public class ActeHelper
    {
        public static string ObtenirNatureActeLibele(string? actNature)
        {
            switch (actNature)
            {
                case "DE":
                    return Resources.Deliberations;
                case "AR":
                    return Resources.ArretesReglementaires;
                case "AI":
                    return Resources.ArretesIndividuels;
                case "CC":
                    return Resources.ContratsConventions;
                case "BF":
                    return Resources.DocumentsFinanciers;
                case "AU":
                    return Resources.Autres;
                // Null and any unknown code end here, giving an empty label rather than an
                // exception.
                default:
                    return string.Empty;
            }

        }
    }
}
