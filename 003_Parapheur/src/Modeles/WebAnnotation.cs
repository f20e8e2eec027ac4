/*
 * One stored annotation: its content bytes, which AnnotationPdf imports as XFDF, its identifier,
 * an annex and user identifier, the creator's label and a page number.
 */
namespace Module.Parapheur.Modeles
{
    public class WebAnnotation
    {
        public byte[] Contenu { get; set; }
        public int Identifiant { get; set; }
        public int IdentifiantAnnexe { get; set; }
        public int IdentifiantUtilisateur { get; set; }
        public string LibelleCreateur { get; set; }
        public int NumeroPage { get; set; }
    }
}
