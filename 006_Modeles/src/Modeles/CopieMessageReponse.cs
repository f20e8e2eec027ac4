/*
 * Carries the identifiers of the source message and of the copy created from it.
 */
using System;

namespace Module.Helios.Modeles
{
    [Serializable]
    public class CopieMessageReponse
    {
        public int IdentifiantMessageSource { get; set; }

        public int IdentifiantNouveauMessage { get; set; }
    }
}
