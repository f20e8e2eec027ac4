/*
 * Stamping options with defaults: publication dated today and typed with the Resources.Publication
 * text, every feature flag off, image size 100 and stamp page 1.
 */
using System;

namespace Module.Actes.Historique.Modeles
{
    public class OptionTampon
    {
        /// <summary>
        /// DateTime.Today is read when the instance is built, so each new instance takes that day
        /// at midnight.
        /// </summary>
        public DateTime? DatePublication { get; set; } = DateTime.Today;
        public string SelectedTypePublication { get; set; } = Resources.Publication;
        public bool ActiverPublication { get; set; }
        public bool ActiverSignature { get; set; }
        public bool ActiverImage { get; set; }
        public bool TamponnerAnnexes { get; set; }
        public bool ActiverPage { get; set; }
        public string TexteSignature { get; set; } = "Pour l'autorité compétente par délégation";
        public string SrcImageTampon { get; set; } = string.Empty;
        public string SrcImageTampon64 { get; set; } = string.Empty;
        public int SelectedTailleImage { get; set; } = 100;
        public int PageTampon { get; set; } = 1;
    }
}
