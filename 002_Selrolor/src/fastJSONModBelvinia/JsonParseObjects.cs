/*
 * Holds reflection metadata for the JSON parser: a kind for each member type, per-member type
 * information with setter and getter delegates and flags, and named getters.
 */
using System;
using System.Collections.Generic;

namespace fastJSONModBelvinia
{
    internal enum myPropInfoType
    {
        Int,
        Long,
        String,
        Bool,
        DateTime,
        Enum,
        Guid,

        /// <summary>
        /// The members from here to StringDictionary are collection kinds: arrays, byte arrays and
        /// several dictionary shapes.
        /// </summary>
        Array,
        ByteArray,
        Dictionary,
        StringKeyDictionary,
        NameValue,
        StringDictionary,

        Custom,
        Unknown,
    }

    internal struct myPropInfo
    {
        public Type pt;
        public Type bt;
        public Type changeType;
        public Reflection.GenericSetter setter;
        public Reflection.GenericGetter getter;
        public Type[] GenericTypes;
        public string Name;
        public myPropInfoType Type;
        /// <summary>
        /// CanWrite is kept next to the setter delegate so the parser can check it before assigning
        /// a member.
        /// </summary>
        public bool CanWrite;

        public bool IsClass;
        public bool IsValueType;
        public bool IsGenericType;
        public bool IsStruct;
    }

    internal struct Getters
    {
        public string Name;
        public string lcName;
        public Reflection.GenericGetter Getter;
    }
}
