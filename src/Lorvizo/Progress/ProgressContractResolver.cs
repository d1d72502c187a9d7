/*
 * Picks the members Json.NET saves and loads for the progress: GetSerializableMembers gathers them
 * over the class chain, and CreateProperty lets each of them be read and written even when it is
 * private.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Lorvizo.Progress
{
    /// <summary>
    /// Saves what Unity's serializer would: public fields and the fields marked SerializeField,
    /// plus properties marked SerializeField; other properties are left out.
    /// </summary>
    public class ProgressContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // Walks from the type up through its bases, stopping before object; DeclaredOnly makes
            // each level report only its own members, so none is added twice.
            for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    // Readonly fields are left out because a loaded value could not be written
                    // back into them.
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                        members.Add(field);
                }
                foreach (PropertyInfo property in type.GetProperties(flags))
                {
                    if (property.IsDefined(typeof(SerializeField), true))
                        members.Add(property);
                }
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            // Forced on so private members marked SerializeField are saved and loaded, not only
            // public ones.
            property.Readable = true;
            property.Writable = true;
            return property;
        }
    }
}
