/*
 * Client for the profile API: asks the server to manage predefined profiles for a given state. A
 * failed response is only written to the console and is not thrown.
 */
using Module.Core;

namespace Module.Template.ClientApi;

public class Profil : ClientApiBase
{
    public Profil(HttpClient httpClient) : base(httpClient)
    {
    }

    public async Task GestionProfilsPredefinis(int etat)
    {
        var reponse = await HttpClient.GetAsync($"TemplateProfil/GestionProfilsPredefinis?etat={etat}");

        if (!reponse.IsSuccessStatusCode)
            Console.WriteLine("Erreur lors du chargement des profils prédéfinis");
    }
}
