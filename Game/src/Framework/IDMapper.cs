using System;
using System.Collections.Generic;
using System.Reflection;

namespace Framework
{
    /// <summary>
    /// Finds the protobuf contract of a message id: every contract of the protocol assembly that has
    /// a public nested enum Type with an `id` member (the value ProtoClient.Package writes as
    /// msgHead.type) is listed under that id.
    /// </summary>
    public static class IDMapper
    {
        static Dictionary<uint, Type> types = null;

        public static Type GetTypeById(uint id)
        {
            if (types == null)
            {
                Dictionary<uint, Type> map = new Dictionary<uint, Type>();
                foreach (Type type in typeof(ClientProtocolMapper).Assembly.GetTypes())
                {
                    Type idType = type.GetNestedType("Type", BindingFlags.Public);
                    FieldInfo field = (idType != null && idType.IsEnum) ? idType.GetField("id") : null;
                    if (field != null)
                        map[Convert.ToUInt32(field.GetValue(null))] = type;
                }
                types = map;
            }

            Type result;
            types.TryGetValue(id, out result);
            return result;
        }
    }
}
