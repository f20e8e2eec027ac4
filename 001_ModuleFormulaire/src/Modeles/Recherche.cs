/*
 * Search criteria: a creation-date setting plus model and nature id lists, with a plugin id
 * computed on read.
 */
using System.Collections.Generic;
using Partage.Composants.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;
using Partage.Helpers.Modeles;

namespace Module.Formulaire.Modeles
{
    public class Recherche : IRecherche
    {
        [JsonIgnore]
        public int IdProfil { get; set; }

        [JsonIgnore]
        public bool RefreshProfils { get; set; }

        public RechercheConfigurationDate DateCreation { get; set; } = new RechercheConfigurationDate();

        public int IdPlugin => Formulaire.ObtenirIdentifiant();

        public List<int> IdsModele { get; set; }

        public List<int> IdsNature { get; set; }

        /// <summary>
        /// Copies by a JSON round trip, so the JsonIgnore members IdProfil and RefreshProfils come
        /// back as 0 and false.
        /// </summary>
        public IRecherche Clone()
        {
            return JsonConvert.DeserializeObject<Recherche>(JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// Compares DateCreation with its type's != operator and the id lists with ContentEquals.
        /// The profile fields and IdPlugin play no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            var recherche = obj as Recherche;

            if (recherche is null)
            {
                return false;
            }

            if (recherche.DateCreation != DateCreation)
            {
                return false;
            }

            if (!recherche.IdsModele.ContentEquals(IdsModele))
            {
                return false;
            }

            if (!recherche.IdsNature.ContentEquals(IdsNature))
            {
                return false;
            }

            return true;
        }
    }
}
