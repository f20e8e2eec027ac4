/*
 * Named field entry; ArrayKeys nests the keys of an array-like component's children.
 */
using System.Collections.Generic;

namespace Module.Formulaire.Modeles
{
    public class Key
    {
        public string Label { get; set; }
        public string Field { get; set; }
        public List<Key> ArrayKeys { get; set; }
    }
}
