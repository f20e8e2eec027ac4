/*
 * Form model exchanged as JSON. The component tree stays a raw JSON string, and UI-only members
 * are marked JsonIgnore.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;

namespace Module.Formulaire.Modeles
{
    public class ModeleFormulaire
    {
        public bool IsPublish { get; set; }

        public string CustomCss { get; set; }

        public string Libelle { get; set; }
        public int IdentifiantOrganisation { get; set; }

        public string Display { get; set; }

        public int Page { get; set; }

        public int NumPages { get; set; }

        public bool IsOneShot { get; set; }

        public bool IsSessionRequired { get; set; }

        public bool IsMonoRemplissage { get; set; }

        public string Token { get; set; }

        public List<int> IdsNature { get; set; }

        public bool IsReferentIncluded { get; set; }

        public string CreatedBy { get; set; }

        public string UpdatedBy { get; set; }

        /// <summary>
        /// Written and read day first with seconds, through DateFormatConverter.
        /// </summary>
        [JsonConverter(typeof(DateFormatConverter), "dd/MM/yyyy HH:mm:ss")]
        public DateTime UpdatedAt { get; set; }

        public bool HasBeenLocked { get; set; }

        [JsonIgnore]
        public Action<MouseEventArgs> OpenAction { get; set; }

        [JsonIgnore]
        public string LibelleNatures { get; set; }

        [JsonIgnore] private bool isLock;

        /// <summary>
        /// Reads true whenever HasBeenLocked is set and stores that in isLock, so setting it to
        /// false has no effect then. The value also stays true after HasBeenLocked is cleared,
        /// until it is set to false again.
        /// </summary>
        [JsonIgnore]
        public bool IsLock
        {
            get
            {
                if (HasBeenLocked)
                {
                    isLock = true;
                }

                return isLock;
            }
            set => isLock = value;
        }

        public string Version { get; set; }

        /// <summary>
        /// Shallow copy: IdsNature and OpenAction are shared with the original.
        /// </summary>
        public ModeleFormulaire Clone()
        {
            return (ModeleFormulaire) this.MemberwiseClone();
        }

        public string FormatExport { get; set; } = "brut";

        public int Identifiant { get; set; } = -1;

        public string TemplateRenommage { get; set; } = string.Empty;

        /// <summary>
        /// An empty JSON array by default, which GetComponents parses to an empty list.
        /// </summary>
        public string Components { get; set; } = "[]";

        public string TypeExportConfiguration { get; set; } = "{}";

        public string TypeExport { get; set; } = "ExportDefault";
    }

    /// <summary>
    /// Passes the format string from the JsonConverter attribute to Newtonsoft's ISO date
    /// converter.
    /// </summary>
    public class DateFormatConverter : Newtonsoft.Json.Converters.IsoDateTimeConverter
    {
        public DateFormatConverter(string format)
        {
            DateTimeFormat = format;
        }
    }
}
