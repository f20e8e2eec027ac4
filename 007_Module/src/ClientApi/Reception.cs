using Module.Core;

namespace Module.Facture.ClientApi
{
    /// Client de l'API dédié à la reception
    internal class Reception(HttpClient httpClient) : ClientApiBase(httpClient)
    {
        /// <summary>
        /// Telecharger une annexe
        /// </summary>
        /// <param name="identifiant">identifiant de l'annexe du message</param>
        /// <returns> Contenu de l'annexe, null si échec </returns>
        public async Task<byte[]?> TelechargerAnnexe(int identifiant)
        {
            // Envoi de la requête GET
            string api = $"Chorus/TelechargerAnnexe?idAnx={identifiant}";
            // A non-success status gives null. Otherwise the raw bytes are returned, which can be
            // an empty array when the body is empty.
            var response = await HttpClient.GetAsync(api);
            if (!response.IsSuccessStatusCode)
            {
                Console.WriteLine("Error Facture.Reception.TelechargerAnnexe");
                return null;
            }

            return await response.Content.ReadAsByteArrayAsync();
        }
    }
}
