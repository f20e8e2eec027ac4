/*
 * Asks the server, through the inherited HttpClient, to handle predefined profiles for the given
 * state, and prints a console message when the call fails.
 */
using Module.Actes.Modeles;
using Module.Core;

namespace Module.Actes.ClientApi;

public class Profil(HttpClient httpClient) : ClientApiBase(httpClient)
{
    public async Task GestionProfilsPredefinis(int etat)
    {
        var response = await HttpClient.GetAsync($"ActesProfil/GestionProfilsPredefinis?etat={etat}");

        if (response.IsSuccessStatusCode)
        {
            return;
        }

        Console.WriteLine("Erreur lors du chargement des profils prédéfinis Actes");
    }
}
