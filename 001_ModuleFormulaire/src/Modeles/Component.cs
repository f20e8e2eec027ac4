/*
 * Models one form element read with Newtonsoft.Json, which nests child elements directly, inside
 * columns, or inside row grids.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace Module.Formulaire.Modeles
{
    public class Component
    {
        #region Propriétés
        public string Label { get; set; }
        public string Key { get; set; }
        public List<Column> Columns { get; set; }
        public string Type { get; set; }
        public bool Tree { get; set; }
        public Component[] Components { get; set; }
        public dynamic Rows { get; set; }
        /// <summary>
        /// Round-trips Rows through JSON text to turn whatever the deserializer stored into a typed
        /// grid. A null Rows gives null, and any conversion failure also returns null, so callers
        /// must check the result.
        /// </summary>
        public Row[][] GetRows()
        {
            try
            {
                dynamic rowsJson = JsonConvert.SerializeObject(Rows);
                return JsonConvert.DeserializeObject<Row[][]>(rowsJson);
            }
            catch (Exception)
            {
                return null;
            }
        }
        public class Column
        {
            #region Propriétés
            public List<Component> Components { get; set; }
            #endregion
        }
        public class Row
        {
            #region Propriétés
            public Component[] Components { get; set; }
            #endregion
        }
        #endregion
    }
}
