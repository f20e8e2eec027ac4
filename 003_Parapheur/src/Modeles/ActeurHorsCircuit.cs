/*
 * Pairs an off-circuit actor held with its full user (ActeurHorsCircuit) and a stored form that
 * keeps only the user's identifier (ActeurHorsCircuitParapheur). Each type has a constructor that
 * builds it from the other, copying the two mail flags and the follow-up access flag.
 */
using Partage.Helpers.Modeles;

namespace Module.Parapheur.Modeles
{
    public class ActeurHorsCircuit
    {
        public ActeurHorsCircuit()
        {
            Utilisateur = null;
            MailDebutTraitement = false;
            MailFinTraitement = false;
            AccesSuivi = false;
            PossedeDroitSuivi = false;
        }

        /// <summary>
        /// PossedeDroitSuivi is not set here because the stored form has no such field, so it keeps
        /// its default of false.
        /// </summary>
        public ActeurHorsCircuit(Utilisateur utilisateur, ActeurHorsCircuitParapheur ahc)
        {
            Utilisateur = utilisateur;
            MailDebutTraitement = ahc.MailDebutTraitement;
            MailFinTraitement = ahc.MailFinTraitement;
            AccesSuivi = ahc.AccesSuivi;
        }
        
        public Utilisateur Utilisateur { get; set; }
        public bool MailDebutTraitement { get; set; }
        public bool MailFinTraitement { get; set; }
        
        public bool AccesSuivi { get; set; }
        
        public bool PossedeDroitSuivi { get; set; }
    }

    public class ActeurHorsCircuitParapheur
    {
        /// <summary>
        /// Starts with UtilisateurId at -1 and all three flags off.
        /// </summary>
        public ActeurHorsCircuitParapheur() {
            UtilisateurId = -1;
            MailDebutTraitement = false;
            MailFinTraitement = false;
            AccesSuivi = false;
        }
        
        public ActeurHorsCircuitParapheur(int utilisateurId)
        {
            UtilisateurId = utilisateurId;
            MailDebutTraitement = false;
            MailFinTraitement = false;
            AccesSuivi = false;
        }

        /// <summary>
        /// Reads ahc.Utilisateur.Identifiant, so ahc must hold a user; one built with the
        /// parameterless constructor has Utilisateur null and would throw NullReferenceException
        /// here.
        /// </summary>
        public ActeurHorsCircuitParapheur(ActeurHorsCircuit ahc)
        {
            UtilisateurId = ahc.Utilisateur.Identifiant;
            MailDebutTraitement = ahc.MailDebutTraitement;
            MailFinTraitement = ahc.MailFinTraitement;  
            AccesSuivi = ahc.AccesSuivi;
        }
        
        public int UtilisateurId { get; set; }
        public bool MailDebutTraitement { get; set; }
        public bool MailFinTraitement { get; set; }
        public bool AccesSuivi { get; set; }
    }
}
