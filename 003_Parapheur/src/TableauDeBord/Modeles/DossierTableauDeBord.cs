/*
 * Holds counts of folders waiting to be approved (viser) or signed, directly or by delegation, for
 * a nature and a service whose identifiers may be null.
 */
namespace Module.Parapheur.TableauDeBord.Modeles
{
    public class DossierTableauDeBord
    {
        public int? IdentifiantNature { get; set; }

        public int? IdentifiantService { get; set; }

        public string LibelleCategorie { get; set; }

        public int NombreDossiersASigner { get; set; } = 0;

        public int NombreDossiersASignerParDelegation { get; set; } = 0;

        public int NombreDossiersAViser { get; set; } = 0;

        public int NombreDossiersAViserParDelegation { get; set; } = 0;

        /// <summary>
        /// Recomputed on every read and never stored, e.g. 2 to approve, 3 to sign, 1 delegated
        /// approval and 0 delegated signatures give 6.
        /// </summary>
        public int Total { get => NombreDossiersAViser + NombreDossiersASigner + NombreDossiersAViserParDelegation + NombreDossiersASignerParDelegation; }
    }
}
