/*
 * Display settings for one dashboard widget under the shared IOptionTableauDeBord contract: option
 * name, label, whether delegations show and whether a pie chart is drawn.
 */
using Partage.Composants.TableauDeBord.Modeles;

namespace Module.Parapheur.TableauDeBord.Modeles
{
    public class OptionTableauDeBord : IOptionTableauDeBord
    {
        public bool AfficherDelegations { get; set; }

        public bool DiagrammeCirculaire { get; set; } = false;

        public string Libelle { get; set; }

        public string NomOption { get; set; }

        public OptionTableauDeBord(string nomOption, string libelle)
        {
            NomOption = nomOption;
            Libelle = libelle;
        }

        /// <summary>
        /// Leaves both strings null and both flags false until they are set.
        /// </summary>
        public OptionTableauDeBord()
        {
        }
    }
}
