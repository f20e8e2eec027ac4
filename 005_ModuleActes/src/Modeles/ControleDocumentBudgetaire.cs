/*
 * Pairs two flags telling whether a document is budgetary and whether it is sealed.
 */
namespace Module.Actes.Modeles
{
    public class ControleDocumentBudgetaire
    {
        public bool EstDocBudgetaire { get; set; }

        public bool EstScelle { get; set; }
    }
}
