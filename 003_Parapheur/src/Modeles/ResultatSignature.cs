/*
 * Two independent flags that report whether a signature was made locally and whether it was made
 * on the server.
 */
namespace Module.Parapheur.Modeles
{
    public class ResultatSignature
    {
        public bool EstSignatureLocale { get; set; }

        public bool EstSignatureServeur { get; set; }
    }
}
