/*
 * Delegate types for converting between JSON and objects, plus metadata for a mapped member.
 * Importers turn one input into a value. Exporters write an object through a JsonWriter, and a
 * WrapperFactory creates IJsonWrapper instances.
 */
using System;
using System.Reflection;



namespace LitJson
{
    internal delegate object ImporterFunc (object input);
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);

    internal delegate void ExporterFunc (object obj, JsonWriter writer);
    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

    public delegate IJsonWrapper WrapperFactory ();

    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
}
