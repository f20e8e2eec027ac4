/*
 * Describes a recipient by email, name, first name and user flag; Identifiant stays -1 until it is
 * set.
 */
namespace Module.Actes.Modeles
{
    public class Destinataire
    {
        public string Email { get; set; }

        public bool EstUtilisateur { get; set; }

        public int Identifiant { get; set; } = -1;

        public string Nom { get; set; }

        public string Prenom { get; set; }
    }
}
