/*
 * Plain data holder for a user: three separate administrator flags, naming and contact fields, and
 * integer identifiers. It has no defaults or logic, so strings start null and numbers start at
 * zero.
 */
using System;

namespace Module.Actes.Historique.Modeles
{
    public class Utilisateur
    {
        public bool AdministrateurFonctionnel { get; set; }
        public bool AdministrateurOrganisation { get; set; }
        public bool AdministrateurServeur { get; set; }
        public string Avatar { get; set; }
        public string Email { get; set; }
        public int Identifiant { get; set; }
        public int IdentifiantLdap { get; set; }
        public string Nom { get; set; }
        public string NomUtilisateur { get; set; }
        public string Prenom { get; set; }
        public int Titre { get; set; }
        public int Type { get; set; }
    }
}
