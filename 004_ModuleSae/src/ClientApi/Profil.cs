/*
 * Sends a GET with the state as the query parameter; a failed status only writes a console
 * message, and nothing is returned or thrown.
 */
using Microsoft.AspNetCore.Components;
using Module.Core;

namespace Module.Sae.ClientApi;

public class Profil : ClientApiBase
{
    public Profil(HttpClient httpClient)
        : base(httpClient)
    {
    }
    
    public async Task GestionProfilsPredefinis(int etat)
    {
        var reponse = await HttpClient.GetAsync($"SaeProfil/GestionProfilsPredefinis?etat={etat}");
        if (!reponse.IsSuccessStatusCode)
        {
            Console.WriteLine("Erreur lors du chargement des profils prédéfinis");
        }
    }
}
