/*
 * Client for nature data: it lists the natures available for a given right and checks a user's
 * right on a parapheur nature. Both use GET requests whose bodies are RetourApi JSON envelopes.
 */
using Module.Core;
using Module.Core.Modeles;
using Module.Formulaire.Modeles;
using Newtonsoft.Json;

namespace Module.Formulaire.ClientApi
{
    public class Nature : ClientApiBase
    {
        public Nature(HttpClient httpClient) : base(httpClient)
        {
        }

        public async Task<List<Modeles.Nature>> ChargerNature(DroitEnum droit)
        {
            // The right is sent by its enum member name, for example droit=Lecture for a member
            // named Lecture.
            var response = await HttpClient.GetAsync($"api/formulaire/v1/natures?droit={droit.ToString()}");
            if (response.IsSuccessStatusCode == false)
                return new List<Modeles.Nature>();
            var content = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(content))
                return new List<Modeles.Nature>();
            var retourApi = JsonConvert.DeserializeObject<RetourApi<List<Modeles.Nature>>>(content);
            if (retourApi is { Error: true })
                Console.WriteLine(retourApi.Message);
            // A null envelope or a null payload becomes an empty list, so callers always get a
            // list.
            return retourApi?.Payload ?? new List<Modeles.Nature>();
        }

        public async Task<bool> UtilisateurPossedeDroitSurNatureParapheur(long idUtilisateur, int idNature)
        {
            var response = await HttpClient.GetAsync($"Formulaire/UtilisateurPossedeDroitSurNatureParapheur?idUtilisateur={idUtilisateur}&idNature={idNature}");
            // A failing status returns false, so an HTTP error reads the same as the user having
            // no right.
            if (response.IsSuccessStatusCode == false)
                return false;

            var content = await response.Content.ReadAsStringAsync();
            var retourApi = JsonConvert.DeserializeObject<RetourApi<bool>>(content);
            return retourApi.Payload;
        }
    }
}
