/*
 * Decides whether any function or service target of a circuit step has no users: it can first
 * refresh each actor's user count from the function or service API, then returns true if one such
 * actor counts zero, false otherwise, and null for an empty list or a failed call.
 */
using Module.Parapheur.Modeles;

namespace Module.Parapheur.Helpers
{
    public static class CircuitHelper
    {
        public static async Task<bool?> VerificationEtapeFonctionsServicesVide(
            ClientApi.Fonction clientFonction,
            ClientApi.Services clientServices,
            List<Circuit> acteurs,
            bool obtenirNombre,
            int idNature)
        {
            // An empty list gives null rather than false.
            if (!acteurs.Any())
                return null;

            try
            {
                // When obtenirNombre is false, the counts already stored on the actors are used as
                // they are.
                if (obtenirNombre)
                {
                    foreach (var acteur in acteurs)
                    {
                        // Each count is set on the actor itself, so the caller's list is updated;
                        // the step type is sent as its integer value.
                        if (acteur.Destinataire == Circuit.CategorieDestinataire.Fonction)
                            acteur.NombreUtilisateurs = await clientFonction.ObtenirNombreUtilisateurs(
                                acteur.Identifiant,
                                idNature,
                                (int)acteur.Type);

                        if (acteur.Destinataire == Circuit.CategorieDestinataire.Service)
                            acteur.NombreUtilisateurs = await clientServices.ObtenirNombreUtilisateurs(
                                acteur.Identifiant,
                                idNature,
                                (int)acteur.Type);
                    }
                }

                var fonctionServicesSelectionnes = acteurs
                    .Where(
                        a => a.Destinataire == Circuit.CategorieDestinataire.Service
                            || a.Destinataire == Circuit.CategorieDestinataire.Fonction)
                    .ToList();

                if (fonctionServicesSelectionnes.Count > 0)
                {
                    // One empty target is enough: counts 4 and 0 give true. User actors are
                    // filtered out and never affect the result.
                    if (fonctionServicesSelectionnes.Any(fs => fs.NombreUtilisateurs == 0))
                        return true;
                }

                return false;
            }
            catch (Exception)
            {
                // A failure in any counting call gives null, and counts set before the failure
                // stay on the actors.
                return null;
            }
        }
    }
}
