/*
 * Settings object bound to JSON, with camelCase property names given by the JsonProperty
 * attributes.
 */
using Newtonsoft.Json;

namespace Module.Formulaire.Modeles
{
    public class ExportVersParapheurConfiguration
    {
        [Newtonsoft.Json.JsonProperty("nature")]
        public int Nature { get; set; }

        [Newtonsoft.Json.JsonProperty("service")]
        public int Service { get; set; }

        [Newtonsoft.Json.JsonProperty("referent")]
        public int Referent { get; set; }

        /// <summary>
        /// Defaults to true, so JSON that omits 'transfert' still enables it. From '{}', the ints
        /// come out 0 and the other flags false.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("transfert")]
        public bool Transfert { get; set; } = true;

        [Newtonsoft.Json.JsonProperty("modele")]
        public int Modele { get; set; }

        [Newtonsoft.Json.JsonProperty("annexeJsonParapheur")]
        public bool AnnexeJsonParapheur { get; set; }

        [Newtonsoft.Json.JsonProperty("peutChangerModele")]
        public bool PeutChangerModele { get; set; }
    }
}
