/*
 * Asks the server to handle predefined profiles for a given state, and writes a console message
 * only when the call fails.
 */
using Module.Core;

namespace Module.Facture.ClientApi
{
    /// Client dédié au profils pour le module  
    public class Profil(HttpClient httpClient) : ClientApiBase(httpClient)
    {
        public async Task GestionProfilsPredefinis(int etat)
        {
            var response = await HttpClient.GetAsync($"ChorusProfil/GestionProfilsPredefinis?etat={etat}");
            // On success the method ends quietly; the response body is never read.
            if (response.IsSuccessStatusCode)
            {
                return;
            }
            // Remonter un message d'erreur 
            Console.WriteLine("Erreur lors du chargement des profils prédéfinis Facture");
        }
    }
}
