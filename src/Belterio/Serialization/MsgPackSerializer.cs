/*
 * Writes public properties marked with SerializeInfoAttribute as MessagePack maps keyed by each
 * attribute's Key, and reads such maps back into new instances. Serialize walks an object's
 * properties, packs a map header, then passes each value with its declared property type to a
 * dispatcher. The dispatcher handles a few numeric types and their nullable forms, strings, enums
 * as snake-case strings, generic lists and dictionaries, and nested objects as nested maps.
 * Deserialization mirrors this: DeserializeObject reads a map header, matches each key to a
 * property and fills it through a reader chosen by the property's declared type, skipping keys
 * that no property claims.
 */
namespace Belterio.Serialization
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Reflection;
    using UniLinq;
    using Belterio.Extensions;
    using MsgPack;

    

    public class MsgPackSerializer : ISerializer
    {

        public MsgPackSerializer()
        {
        }
        
        /// <summary>
        /// obj must be non-null because its runtime type is read with GetType; the top-level value
        /// is always written as a map.
        /// </summary>
        public byte[] Serialize(object obj)
        {
            var memoryStream = new MemoryStream();
            var packer = Packer.Create(memoryStream);
            Serialize(packer, obj);
            return memoryStream.ToArray();
        }

        private void Serialize(Packer packer, object obj)
        {
            // This first pass only counts, because the map header must carry the exact entry count
            // before any entry is written; optional properties whose getter returns null are left
            // out here and skipped again in the second pass.
            var props = obj.GetType().GetProperties();
            var packCount = 0;
            foreach (var prop in props)
            {
                var attr = prop.GetCustomAttributes(typeof(SerializeInfoAttribute), true);

                // A property counts once it has at least one SerializeInfoAttribute; properties
                // without one are never written.
                var needPack = (attr.Length > 0);
                foreach (SerializeInfoAttribute info in attr)
                {
                    if (info.Optional && prop.GetGetMethod().Invoke(obj, null) == null)
                    {
                        // オプションでnullの場合はpackしない
                        needPack = false;
                    }
                }

                packCount += (needPack) ? 1 : 0;
            }

            // An object with no packable properties is written as an empty map, so a nested
            // object like that still leaves a value in its parent's stream.
            if (packCount == 0)
            {
                packer.PackMapHeader(0);
                return;
            }

            packer.PackMapHeader(packCount);
            foreach (var prop in props)
            {
                var attr = prop.GetCustomAttributes(typeof(SerializeInfoAttribute), true);

                foreach (SerializeInfoAttribute info in attr)
                {
                    // The declared return type, not the value's runtime type, chooses the packing
                    // branch below.
                    var retType = prop.GetGetMethod().ReturnType;
                    var retValue = prop.GetGetMethod().Invoke(obj, null);

                    if (info.Optional && retValue == null)
                    {
                        // オプションでnullの場合はpackしない
                        continue;
                    }

                    // Each entry is the attribute's Key as a string followed by the value, the
                    // pair DeserializeObject reads back.
                    packer.PackString(info.Key);
                    Serialize(packer, retType, retValue);
                }
            }

        }

        /// <summary>
        /// Order matters here. Nullable&lt;T&gt; is itself a generic type, so it must be handled
        /// before SerializeGenericType, which would otherwise reach its final throw. String and
        /// enum are tested before the object fallback, which would otherwise write them as empty
        /// maps.
        /// </summary>
        private void Serialize(Packer packer, Type type, object value)
        {
            // プリミティブ系
            if (SerializeNullableType(packer, type, value))
            {
                return;
            }

            if (SerializePrimitive(packer, type, value))
            {
                return;
            }

            if (SerializeString(packer, type, value))
            {
                return;
            }

            if (SerializeEnumeration(packer, type, value))
            {
                return;
            }

            if (SerializeGenericType(packer, type, value))
            {
                return;
            }

            SerializeObject(packer, type, value);
        }

        private bool SerializeNullableType(Packer packer, Type type, object value)
        {
            // Null許容型なのかどうか
            var isNullable = (Nullable.GetUnderlyingType(type) != null);
            if (!isNullable)
            {
                return false;
            }

            // Only these five nullable types are supported; any other, e.g. double?, throws
            // instead of falling through to later branches.
            if (type == typeof(Nullable<UInt64>)) { packer.Pack((Nullable<UInt64>)value); }
            else if (type == typeof(Nullable<Int64>)) { packer.Pack((Nullable<Int64>)value); }
            else if (type == typeof(Nullable<int>)) { packer.Pack((Nullable<int>)value); }
            else if (type == typeof(Nullable<bool>)) { packer.Pack((Nullable<bool>)value); }
            else if (type == typeof(Nullable<float>)) { packer.Pack((Nullable<float>)value); }
            else
            {
                throw new Exception("can't serialize this type[" + type.Name + "]");
            }

            return true;
        }

        private bool SerializePrimitive(Packer packer, Type type, object value)
        {
            // プリミティブ
            if (!type.IsPrimitive)
            {
                return false;
            }

            // Enums are not primitive and never reach this point; among primitives only these five
            // are packed, and others such as double, short or byte throw.
            if (type == typeof(UInt64)) { packer.Pack((UInt64)value); }
            else if (type == typeof(Int64)) { packer.Pack((Int64)value); }
            else if (type == typeof(int)) { packer.Pack((int)value); }
            else if (type == typeof(bool)) { packer.Pack((bool)value); }
            else if (type == typeof(float)) { packer.Pack((float)value); }
            else
            {
                throw new Exception("can't serialize this type[" + type.Name + "]");
            }

            return true;
        }

        private bool SerializeString(Packer packer, Type type, object value)
        {
            if (type != typeof(string))
            {
                return false;
            }

            packer.PackString((string)value);

            return true;
        }

        private bool SerializeEnumeration(Packer packer, Type type, object value)
        {
            if (!type.IsEnum)
            {
                return false;
            }

            // Enum values travel as their names passed through ToSnakeCaseFromCamelCase; the
            // reader applies Camelize before Enum.Parse, so member names must survive that pair of
            // conversions.
            packer.PackString(value.ToString().ToSnakeCaseFromCamelCase());

            return true;
        }

        private bool SerializeGenericType(Packer packer, Type type, object value)
        {
            if (!type.IsGenericType)
            {
                return false;
            }

            // A null list or dictionary becomes nil, which DeserializeGenericType reads back as
            // null.
            if (value == null)
            {
                packer.PackNull();
                return true;
            }
            
            // ジェネリック型
            if (value is IList)
            {
                // リスト型
                var list = (IList)value;
                // Elements are packed with the declared element type, so every item of a List<int>
                // takes the int branch.
                var genericTypes = type.GetGenericArguments();

                packer.PackArrayHeader(list.Count);
                foreach (var element in list)
                {
                    Serialize(packer, genericTypes[0], element);
                }

                return true;
            }

            if (value is IDictionary)
            {
                // 辞書型
                var dictionary = (IDictionary)value;
                var genericTypes = type.GetGenericArguments();
                
                packer.PackMapHeader(dictionary.Count);
                // Each key is written and then its value, the order DeserializeGenericType reads;
                // keys use the first generic argument and values the second, with values fetched
                // through the runtime type's Item indexer.
                var indexer = value.GetType().GetProperty("Item");
                foreach (var key in dictionary.Keys)
                {
                    var itemValue = indexer.GetValue(value, new[]{key});
                    Serialize(packer, genericTypes[0], key);
                    Serialize(packer, genericTypes[1], itemValue);
                }

                return true;
            }
            

            // Generic types that are neither IList nor IDictionary, such as HashSet<T>, cannot be
            // written.
            throw new Exception("can't serialize this type[" + type.Name + "]");
        }
        
        private bool SerializeObject(Packer packer, Type type, object value)
        {
            if (value == null)
            {
                packer.PackNull();
            }
            else
            {
                // A nested object recurses into the property-map writer, which uses the value's
                // runtime type.
                Serialize(packer, value);
            }
            
            return true;
        }
        
        public T Deserialize<T>(byte[] data) where T : class
        {
            return this.Deserialize<T>(new MemoryStream(data));
        }

        public T Deserialize<T>(Stream stream) where T : class
        {
            // An empty stream yields null rather than an error; reading Length needs a stream that
            // supports seeking.
            if (stream.Length <= 0)
            {
                return null;
            }

            var unpacker = Unpacker.Create(stream);
            return (T)this.DeserializeObject(unpacker, typeof(T));
        }

        public object DeserializeObject(Unpacker unpacker, Type type)
        {
            // Read consumes one item; for a map this is the header, and the entries that follow
            // are read by the loop below.
            if (!unpacker.Read())
            {
                throw new Exception("can't deserialize this type[" + type.Name + "]");
            }
            
            // NULLだったのでnullを返す
            if (unpacker.LastReadData.IsNil)
            {
                return null;
            }
            
            // 型をインスタンス化
            var obj = Activator.CreateInstance(type);
            // After a map header, the last read data is the entry count, e.g. 3 for three
            // key/value pairs; a count of 0 returns the bare instance.
            long packedLength = unpacker.LastReadData.AsInt64();
            if (packedLength <= 0)
            {
                return obj;
            }

            for (long i = 0; i < packedLength; i++)
            {
                string key;
                unpacker.ReadString(out key);

                // Each key is found by scanning all properties and their attributes, so cost grows
                // with keys times properties; the first property whose attribute Key matches wins.
                var targetProp =
                    obj.GetType().GetProperties().FirstOrDefault(prop => prop.GetCustomAttributes(typeof(SerializeInfoAttribute), true).Cast<SerializeInfoAttribute>().Any(serializeInfo => serializeInfo.Key == key));

                // 対応するプロパティがない場合はスキップ
                if (targetProp == null)
                {
                    // Skip consumes the whole unclaimed value, including any nested map or array,
                    // so the next ReadString lands on the next key.
                    unpacker.Skip();
                    continue;
                }

                var targetPropType = targetProp.GetGetMethod().ReturnType;
                // The getter's declared type selects how the value is read, and the value is
                // assigned through the public setter, which must exist.
                targetProp.GetSetMethod().Invoke(obj, new object[]{this.Deserialize(unpacker, targetPropType)});
            }

            return obj;
        }

        /// <summary>
        /// Reads exactly one value; exact primitive, string and nullable types are tested before
        /// IsGenericType because Nullable&lt;T&gt; is generic and would otherwise go to
        /// DeserializeGenericType.
        /// </summary>
        private object Deserialize(Unpacker unpacker, Type type)
        {
            // プリミティブ系

            if (type == typeof(UInt64))
            {
                ulong value;
                unpacker.ReadUInt64(out value);
                return value;
            }

            if (type == typeof(Int64))
            {
                long value;
                unpacker.ReadInt64(out value);
                return value;
            }

            if (type == typeof(int))
            {
                int value;
                unpacker.ReadInt32(out value);
                return value;
            }

            if (type == typeof(float))
            {
                float value;
                unpacker.ReadSingle(out value);
                return value;
            }

            if (type == typeof(bool))
            {
                bool value;
                unpacker.ReadBoolean(out value);
                return value;
            }

            // 文字列
            if (type == typeof(string))
            {
                string value;
                unpacker.ReadString(out value);
                return value;
            }

            if (type == typeof(Nullable<UInt64>))
            {
                Nullable<UInt64> value;
                unpacker.ReadNullableUInt64(out value);
                return value;
            }

            if (type == typeof(Nullable<Int64>))
            {
                Nullable<Int64> value;
                unpacker.ReadNullableInt64(out value);
                return value;
            }

            if (type == typeof(Nullable<int>))
            {
                Nullable<int> value;
                unpacker.ReadNullableInt32(out value);
                return value;
            }

            if (type == typeof(Nullable<float>))
            {
                Nullable<float> value;
                unpacker.ReadNullableSingle(out value);
                return value;
            }

            if (type == typeof(Nullable<bool>))
            {
                Nullable<bool> value;
                unpacker.ReadNullableBoolean(out value);
                return value;
            }

            if (type.IsEnum)
            {
                string value;
                unpacker.ReadString(out value);
                // Snake-case names are camelized before Enum.Parse, which throws if the result
                // names no member.
                return (Enum.Parse(type, value.Camelize()));
            }

            if (type.IsGenericType)
            {
                return DeserializeGenericType(unpacker, type);
            }

            // Anything not matched above is read as a nested property map, or as null when the
            // data holds nil.
            return DeserializeObject(unpacker, type);
        }

        private object DeserializeGenericType(Unpacker unpacker, Type type)
        {
            if (!type.IsGenericType)
            {
                throw new Exception("can't deserialize this type[" + type.Name + "]");
            }

            // This reads the array or map header whose count drives the loops below.
            if (!unpacker.Read())
            {
                throw new Exception("can't deserialize this type[" + type.Name + "]");
            }

            // NULLすね
            if (unpacker.LastReadData.IsNil)
            {
                return null;
            }
            
            // 型をインスタンス化
            var obj = Activator.CreateInstance(type);

            // リスト型
            if (obj is IList)
            {
                var list = (IList)obj;
                var packCount = unpacker.LastReadData.AsInt64();
                
                for (var i = 0; i < packCount; i++)
                {
                    // Each element is read with the first generic argument, as
                    // SerializeGenericType wrote it.
                    list.Add(this.Deserialize(unpacker, type.GetGenericArguments().First()));
                }
                return obj;
            }

            // 辞書型
            if (obj is IDictionary)
            {
                var dictionary = (IDictionary)obj;
                var genericTypes = type.GetGenericArguments();
                var packCount = unpacker.LastReadData.AsInt64();
                
                for (var i = 0; i < packCount; i++)
                {
                    // The key is read before its value, matching the write order; duplicate keys
                    // in the data make Add throw for a Dictionary<,>.
                    var key = this.Deserialize(unpacker, genericTypes[0]);
                    var value = this.Deserialize(unpacker, genericTypes[1]);
                    
                    dictionary.Add(key, value);
                }

                return obj;
            }

            throw new Exception("can't deserialize this type[" + type.Name + "]");
        }
    }
}
