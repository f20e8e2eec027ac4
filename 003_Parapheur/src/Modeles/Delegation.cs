/*
 * Describes a delegation from one user to another over an optional date range, with formatted
 * tooltips.
 */
using SpanJson;
using System;

namespace Module.Parapheur.Modeles
{
    public class Delegation
    {

        public DateTime? DateDebut { get; set; }

        public DateTime? DateFin { get; set; }

        /// <summary>
        /// Each tooltip gives an empty string when its date is null. Day and month names follow the
        /// current culture.
        /// </summary>
        public string DateDebutToolTip => DateDebut?.ToString("dddd dd MMMM yyyy, HH:mm") ?? string.Empty;

        public string DateFinToolTip => DateFin?.ToString("dddd dd MMMM yyyy, HH:mm") ?? string.Empty;

        public int Delegant { get; set; }

        public int Delegue { get; set; }

        public int Identifiant { get; set; }

        public bool LectureSeule { get; set; }

        public int Nature { get; set; }

        public string LibelleNature { get; set; }

        public string NomDelegant { get; set; }

        public string NomDelegue { get; set; }

        public bool EstDelegue { get; set; }

        public DateTime DateSuppression { get; set; }

        public bool Permanente { get; set; }

        public Delegation Clone()
        {
            // Deep copy by a SpanJson UTF-8 round trip, so the clone shares no references with
            // this instance. Only what the serializer writes is copied.
            return JsonSerializer.Generic.Utf8.Deserialize<Delegation>(JsonSerializer.Generic.Utf8.Serialize(this));
        }
    }
}
