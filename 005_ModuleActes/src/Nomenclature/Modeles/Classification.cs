/*
 * Represents a node of a classification tree with a code, label, nature, indentation count and
 * child nodes, and compares nodes by value over all of these fields.
 */
using Partage.Helpers.Extensions;

namespace Module.Actes.Nomenclature.Modeles
{
    public class Classification
	{
		public string Code { get; set; }
		public string Libelle { get; set; }
		public string Nature { get; set; }
        public List<Classification> Enfants { get; set; } = new();

        public int NombreTabulation { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is not Classification other)
                return false;

            if (other.Code != this.Code)
                return false;

            // Child lists are compared with ContentEquals before the remaining fields are checked;
            // any single difference returns false.
            if (!other.Enfants.ContentEquals(this.Enfants))
                return false;

            if (other.Libelle != this.Libelle)
                return false;

            if (other.Nature != this.Nature)
                return false;

            if (other.NombreTabulation != this.NombreTabulation)
                return false;

            return true;
        }
    }
}
