/*
 * Models an act with its main file, annexes, stamp positions, issuer, transaction and
 * transmission. The short nature code is derived from Nom on each read, and the long label is
 * derived from that code through ActeHelper, so both follow any change to Nom. EstValide collects
 * the checks that the act must pass before use.
 */
using Module.Actes.Helpers;

namespace Module.Actes.Modeles
{
    /// <summary>
    /// Represente un acte
    /// </summary>
    public class DocumentActes
    {
        private string natureCourt = string.Empty;
        private string natureLong = string.Empty;

        public List<Fichier> Annexes { get; set; } = new();
        public List<CoordonneesTamponUtilisateur>? CoordonneesTamponsUtilisateur { get; set; }
        public string? Commentaire { get; set; }
        public Fichier? Document { get; set; }
        public bool DocumentBudgetaireValide { get; set; } = true;
        public int Identifiant { get; set; } = -1;
        public Issuer? Issuer { get; set; } = new();
        public string? Nom { get; set; }
        public string? NomDocumentBudgetaire { get; set; }
        public string Redacteur { get; set; }
        public Suivi? Suivi { get; set; }

        public string NatureActeCourt
        {
            get
            {
                if (string.IsNullOrEmpty(Nom))
                    return string.Empty;

                // Takes the last dash-separated segment: "X-Y-DE" gives "DE", while "ABC" gives
                // "ABC", whose length of 3 yields an empty string.
                string[] split = Nom.Split('-');

                natureCourt = split[split.Length - 1];

                if (natureCourt.Length != 2)
                    return string.Empty;

                return natureCourt;
            }
            set
            {
                natureCourt = value;
            }
        }

        public string NatureActeLong
        {
            get
            {
                // Recomputed on every read from NatureActeCourt, so an empty short code also
                // reaches ActeHelper.
                natureLong = ActeHelper.ObtenirNatureActeLibele(NatureActeCourt);
                return natureLong;
            }

            set
            {
                natureLong = value;
            }
        }

        public TransactionActes Transaction { get; set; } = new TransactionActes();

        public Transmission? Transmission { get; set; }

        public bool EstValide()
        {
            // A document whose Identifiant is -1 counts as missing unless it has Contenu; the
            // checks stop at the first failure.
            if (Document == null || (Document.Identifiant == -1 && Document.Contenu == null))
                return false;

            if (string.IsNullOrEmpty(Transaction.Subject))
                return false;

            if (!Transaction.ActDate.HasValue)
                return false;

            if (string.IsNullOrEmpty(Transaction.ActNature) || string.IsNullOrEmpty(Transaction.Content))
                return false;

            if (string.IsNullOrEmpty(Document.TypePJ))
                return false;

            // A null or empty annex list passes; otherwise every annex needs a TypePJ.
            if (Annexes != null)
            {
                if (Annexes.Any(a => string.IsNullOrEmpty(a.TypePJ)))
                    return false;
            }

            return true;
        }
    }
}
