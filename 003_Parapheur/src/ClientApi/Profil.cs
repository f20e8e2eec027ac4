/*
 * Calls the server's GestionProfilsPredefinis route with a state value; nothing is returned, and a
 * failure status only prints a console message without throwing.
 */
using Module.Core;

namespace Module.Parapheur.ClientApi;
using System;
using System.Net.Http;
using System.Threading.Tasks;

public class Profil : ClientApiBase
{
	public Profil(HttpClient httpClient) : base(httpClient)
	{
	}

	#region GestionProfilsPredefinis

	public async Task GestionProfilsPredefinis(int etat)
	{
		var reponse = await HttpClient.GetAsync($"Parapheur{nameof(Profil)}/GestionProfilsPredefinis?etat={etat}");
		if (!reponse.IsSuccessStatusCode)
		{
			Console.WriteLine("Erreur lors du chargement des profils prédéfinis Parapheur");
		}
	}

	#endregion

}
