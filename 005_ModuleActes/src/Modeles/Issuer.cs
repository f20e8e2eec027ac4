/*
 * Issuing authority: department code as text, subdivision and nature as integers, plus SIREN.
 */
namespace Module.Actes.Modeles
{
    public class Issuer
    {
        public string Department { get; set; }
        public int DepartmentSubdivision { get; set; }
        public int IssuerNature { get; set; }
        public string SIREN { get; set; }
    }
}
