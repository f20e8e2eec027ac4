/*
 * Builds the signers shown on a PDF for placing signature spots, converts a pointer position into
 * page-relative fractions, and saves a placed spot. ChargerSignatairesPdf walks the signature
 * steps in order, numbering signers from 1, and hands each one to a CreerSignatairePdf overload
 * that computes a label. Every overload ends in the last one, which attaches the existing spots
 * that match the step's recipient kind, identifier and number. Those spots are modified in place
 * and linked back to their signer through InfoSignataire, so the result shares objects with
 * emplacementsExistants.
 */
using Module.Parapheur.Modeles;

using System.Drawing;

namespace Module.Parapheur.Helpers
{
    public static class Emplacement
    {
        public static List<SignatairePdf> ChargerSignatairesPdf(ClientApi.Circuit clientCircuit, List<Modeles.Circuit> circuits, List<Modeles.Emplacement> emplacementsExistants)
        {
            List<SignatairePdf> signatairesPdf = [];

            // Numbering runs across all signature steps, not per step: a step with two external
            // signers followed by a user step gives orders 1, 2 and 3.
            var ordre = 1;

            var etapesDeSignature = circuits.Where(c => c.Type == Modeles.Circuit.TypeEtape.Signature);
            foreach (var etape in etapesDeSignature)
            {
                // A step with external actors gives one signer for each web signer that has a last
                // name, first name and email; incomplete entries take no number. The continue
                // keeps the step itself from being added, even when every entry was skipped.
                if (etape.ActeursExterne is not null && etape.WebSignataires.Count != 0)
                {
                    foreach (var etapeActeurExterne in etape.WebSignataires)
                    {
                        if (!string.IsNullOrEmpty(etapeActeurExterne.Nom) && !string.IsNullOrEmpty(etapeActeurExterne.Prenom) && !string.IsNullOrEmpty(etapeActeurExterne.Email))
                            signatairesPdf.Add(CreerSignatairePdf(clientCircuit, etapeActeurExterne, etape, ordre++, emplacementsExistants));
                    }
                    continue;
                }

                // Any other signature step gives exactly one signer, labelled from the step.
                signatairesPdf.Add(CreerSignatairePdf(clientCircuit, etape, ordre++, emplacementsExistants));
            }

            return signatairesPdf;
        }

        public static void Deplacement(double positionX, double positionY, SizeF pageSize, Modeles.Emplacement emplacement)
        {
            // A null spot is ignored.
            if (emplacement is null)
                return;

            // X is measured from the left edge and Y is flipped so that 0 is the bottom: on a 600
            // by 800 page, a point at 150, 200 gives 0.25 and 0.75.
            emplacement.Coordonnees.XPourcent = positionX / pageSize.Width;
            emplacement.Coordonnees.YPourcent = 1 - (positionY / pageSize.Height);
        }

        public static async Task<bool> SauvegarderEmplacement(HttpClient httpClient, Modeles.Emplacement emplacement, int idDocument, int idDossier)
        {
            // A spot whose XPourcent is -1 is not sent, and false is returned without calling the
            // API.
            if (emplacement.Coordonnees.XPourcent == -1)
                return false;

            // The tag and target document are written onto the caller's object before it is sent.
            emplacement.Tag = "#signature#";

            emplacement.Cible.Identifiant = idDocument;

            var client = new ClientApi.Emplacement(httpClient);
            return await client.SauvegarderEmplacement(idDossier, emplacement);
        }

        private static SignatairePdf CreerSignatairePdf(ClientApi.Circuit clientCircuit, Modeles.EtapeActeurExterne etapeActeurExterne, Modeles.Circuit etape, int ordre, List<Modeles.Emplacement> emplacementsExistants)
        {
            // External signers are labelled first name, a space, then last name.
            var libelleEtapePdf = etapeActeurExterne.Prenom + " " + etapeActeurExterne.Nom;
            return CreerSignatairePdf(clientCircuit, libelleEtapePdf, ordre, etape, emplacementsExistants);
        }

        private static SignatairePdf CreerSignatairePdf(ClientApi.Circuit clientCircuit, Modeles.Circuit etape, int ordre, List<Modeles.Emplacement> emplacementsExistants)
        {
            // Function and service labels wrap the step label in a resource format, user steps use
            // the label as is, seal steps use a fixed resource text, and any other kind gets an
            // empty label.
            var libelleEtapePdf = etape.Destinataire switch
            {
                Modeles.Circuit.CategorieDestinataire.Fonction => string.Format(Resources.EmplacementFonction, etape.Libelle),
                Modeles.Circuit.CategorieDestinataire.Service => string.Format(Resources.EmplacementService, etape.Libelle),
                Modeles.Circuit.CategorieDestinataire.Utilisateur => etape.Libelle,
                Modeles.Circuit.CategorieDestinataire.SignatureCachet => string.Format(Resources.SignatureCachet),
                _ => string.Empty,
            };

            return CreerSignatairePdf(clientCircuit, libelleEtapePdf, ordre, etape, emplacementsExistants);
        }

        private static SignatairePdf CreerSignatairePdf(ClientApi.Circuit clientCircuit, string libelle, int ordre, Modeles.Circuit etape, List<Modeles.Emplacement> emplacementsExistants)
        {
            var signatairePdf = new SignatairePdf(libelle, ordre, etape);

            // Spots must match kind, step identifier and order, so a spot saved under order 2 is
            // not attached if the same step is now numbered 3.
            var emplacements = emplacementsExistants
                .Where(e => e.Type == etape.Destinataire
                    && e.Signataire.Identifiant == etape.Identifiant
                    && e.Ordre == ordre)
                .ToList();

            foreach (var emplacement in emplacements)
            {
                // Only spots not reported free are bound to the step and linked to this signer;
                // free spots stay in the list without that link.
                if (!emplacement.IsEmplacementLibre())
                {
                    emplacement.Type = etape.Destinataire;
                    emplacement.Signataire.Identifiant = etape.Identifiant;
                    emplacement.InfoSignataire = signatairePdf;
                }
            }

            signatairePdf.Emplacements = emplacements;
            // The avatar parameter URL is taken from the circuit client for each step.
            signatairePdf.AvatarUrl = clientCircuit.ObtenirParamUrlAvatar(etape);

            return signatairePdf;
        }
    }
}
