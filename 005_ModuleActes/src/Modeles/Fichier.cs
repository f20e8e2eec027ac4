/*
 * File record holding an identifier, name, link, content, size as a long, attachment type and
 * index.
 */
namespace Module.Actes.Modeles
{
    public class Fichier
    {
        public string Contenu { get; set; }

        public int Identifiant { get; set; }
        public string Lien { get; set; }

        public string Nom { get; set; }

        public long Taille { get; set; }

        public string TypePJ { get; set; }

        public int Index { get; set; }
    }
}
