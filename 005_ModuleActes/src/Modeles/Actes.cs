/*
 * Holds a transmitted act as loosely typed data: several members are dynamic or an object array,
 * while Document, Issuer, Transaction and Transmission are typed models.
 */
namespace Module.Actes.Modeles
{
    public class Actes
    {
        public object[] Annexes { get; set; }

        public dynamic Commentaire { get; set; }

        public dynamic CoordonneesTamponsUtilisateur { get; set; }

        public Document Document { get; set; }

        public Issuer Issuer { get; set; }

        public dynamic Nom { get; set; }

        public string NomDocumentBudgetaire { get; set; }

        public dynamic Redacteur { get; set; }

        public dynamic Suivi { get; set; }

        public Transaction Transaction { get; set; }

        public Transmission Transmission { get; set; }
    }
}
