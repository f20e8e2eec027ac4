/*
 * Holds an export result: error flag, code, message, optional payload.
 */
namespace Module.Facture.Modeles
{
    public class RetourExport
    {
        public bool Error { get; set; }

        public int ErrorCode { get; set; }

        public string Message { get; set; }

        public int? Payload { get; set; }
    }
}
