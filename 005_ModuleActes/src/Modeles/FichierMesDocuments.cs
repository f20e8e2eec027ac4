/*
 * Extends Fichier with main-document and upload-in-progress flags. It converts both ways, with the
 * copy constructor and Base each copying six shared fields.
 */
namespace Module.Actes.Modeles
{
    public class FichierMesDocuments : Fichier
    {
        public FichierMesDocuments()
        {
        }

        public FichierMesDocuments(Fichier doc)
        {
            Taille = doc.Taille;
            Lien = doc.Lien;
            Nom = doc.Nom;
            Contenu = doc.Contenu;
            Identifiant = doc.Identifiant;
            TypePJ = doc.TypePJ;
        }

        public bool EstPrincipal { get; set; }

        public bool UploadEnCours { get; set; }

        public Fichier Base()
        {
            // Index is not copied in either direction, so after a round trip it is zero.
            return new Fichier()
            {
                Taille = Taille,
                Lien = Lien,
                Nom = Nom,
                Contenu = Contenu,
                Identifiant = Identifiant,
                TypePJ = TypePJ
            };
        }
    }
}
