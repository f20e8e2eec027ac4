/*
 * Records, for one nature, whether signing and visa rights are granted.
 */
namespace Module.Parapheur.Modeles
{
    public class DelegationNature
    {
        public int IdentifiantNature { get; set; }
        public string LibelleNature { get; set; }
        public bool Signer { get; set; }
        public bool Viser { get; set; }
    }
}
