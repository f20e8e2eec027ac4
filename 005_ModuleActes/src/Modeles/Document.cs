/*
 * Describes an attached file: dynamic content, identifier, link, name, size, attachment type,
 * whether it is the main file, and its folder identifier.
 */
namespace Module.Actes.Modeles
{
    public class Document
    {
        public dynamic Contenu { get; set; }

        public int Identifiant { get; set; }

        public string Lien { get; set; }

        public string Nom { get; set; }

        public int Taille { get; set; }

        public string TypePJ { get; set; }

        public bool Principal { get; set; }

        public int IdDossier { get; set; }
    }
}
