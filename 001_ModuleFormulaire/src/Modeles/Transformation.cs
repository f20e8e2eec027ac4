/*
 * Ordered export entry with a form identifier. Contenu is excluded from JSON, so only the metadata
 * is serialized.
 */
using Newtonsoft.Json;

namespace Module.Formulaire.Modeles
{
    public class Transformation
    {
        public int Identifiant { get; set; }
        public int Order { get; set; }
        public string Libelle { get; set; }
        public string TypeExport { get; set; }
        [JsonIgnore] public byte[] Contenu { get; set; }
        public int IdentifiantFormulaire { get; set; }
    }
}
