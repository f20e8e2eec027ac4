/*
 * A user entry for selection lists: avatar, email, an identifier and a separate LDAP identifier,
 * names, a user name, a landline number and a numeric title.
 */
namespace Module.Parapheur.Modeles
{
    public class UtilisateurSelection
    {
        public string Avatar { get; set; }
        
        public string Email { get; set; }
        public int Identifiant { get; set; }
        public int IdentifiantLdap { get; set;}
        public string Nom { get; set; }
        public string Nomutilisateur { get; set; }
        public string Prenom { get; set; }
        public string TelephoneFixe { get; set; }
        public int Titre { get; set; }
    }
}
