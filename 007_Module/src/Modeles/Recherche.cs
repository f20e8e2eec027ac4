/*
 * Describes one search criterion as a name, operator, type code and string value, serialised with
 * Newtonsoft.Json. A typed date view over that string exists only for type codes 0 and 5. Clone
 * copies the criterion through a JSON round trip.
 */
using Newtonsoft.Json;
using Partage.Helpers.Modeles;
using System.Runtime.Serialization;

namespace Module.Facture.Modeles
{
    public class Recherche : IRecherche
    {
        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "Libelle")]
        public string Libelle { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "Nom")]
        public string Nom { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "Operateur")]
        public string Operateur { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "Type")]
        public int Type { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "Valeur")]
        public string Valeur { get; set; }

        /// <summary>
        /// Gets sets
        /// </summary>
        [JsonIgnore]
        public DateTime? ValeurDate
        {
            get
            {
                // Any other type gives null, even when Valeur holds a readable date.
                if (Type is not 0 and not 5)
                {
                    return null;
                }

                // Parsing follows the current culture, so an empty or unreadable Valeur also gives
                // null.
                if (DateTime.TryParse(Valeur, out var date))
                {
                    return date;
                }

                return null;
            }
            set
            {
                if (Type is not 0 and not 5)
                {
                    return;
                }

                if (value == null)
                {
                    Valeur = string.Empty;
                }
                else
                {
                    // Only the year-month-day part is kept, so any time of day is lost.
                    Valeur = value.Value.ToString("yyyy-MM-dd");
                }
            }
        }

        /// <summary>
        /// Gets sets
        /// </summary>
        [DataMember(Name = "Valeurs")]
        public List<string> Valeurs { get; set; } = new();

        [JsonIgnore]
        public int IdProfil { get; set; }

        public int IdPlugin => Facture.ObtenirIdentifiant();

        [JsonIgnore]
        public bool RefreshProfils { get; set; }

        public IRecherche Clone()
        {
            // JsonIgnore members are not copied, so the clone has IdProfil 0 and RefreshProfils
            // false; the date survives through Valeur.
            return JsonConvert.DeserializeObject<Recherche>(JsonConvert.SerializeObject(this));
        }
    }
}
