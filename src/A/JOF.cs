/*
 * Encodes objects to NXF JSON, decodes them back, and hashes them, all by reflection over members
 * marked with JsonAttribute. XA builds a KOF for each type and caches it; the KOF lists an AOF for
 * each JSON member, holding its getter and setter. DecodeJson, DA and PA all branch the same way:
 * primitives first, then List, HashSet and Dictionary generics, then plain objects through their
 * KOF. A type tag member picks the concrete subtype on decode, and a VUF-marked method runs once
 * all members are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameLogicSupport.Json;
using Support;
using UnityEngine;

namespace A {

public static class JOF {
	public static readonly Type I = typeof(List<>);
	public static readonly Type Z = typeof(HashSet<>);
	public static readonly Type KA = typeof(Dictionary<,>);
	public static readonly Type AA = typeof(IndexedDictionary<,>);
	public static readonly Type FA = typeof(long);
	public static readonly Type IA = typeof(int);
	public static readonly Type JA = typeof(bool);
	public static readonly Type EA = typeof(string);
	public static readonly Type CA = typeof(float);

	/// <summary>
	/// Describes how one type maps to JSON; members inherited from base types come first in IA.
	/// </summary>
	public sealed class KOF {
		// Parameterless constructor of the described type.
		public ConstructorInfo I;
		// The described type.
		public Type Z;
		// JSON name of the type tag member, if any.
		public string KA;
		// Type of the type tag member.
		public Type AA;
		// Maps a decoded tag value to the type to load.
		public Func<object, Type> FA;
		// The JSON members.
		public readonly List<AOF> IA;
		// Method called after decoding.
		public MethodInfo JA;

		public KOF() {
			IA = new List<AOF>();
		}

		/// <summary>
		/// The member list is copied rather than shared, so adding a subclass's members leaves the
		/// base descriptor's list unchanged.
		/// </summary>
		public KOF(KOF baseTypeDescriptor) {
			Z = baseTypeDescriptor.Z;
			KA = baseTypeDescriptor.KA;
			AA = baseTypeDescriptor.AA;
			FA = baseTypeDescriptor.FA;
			IA = new List<AOF>(baseTypeDescriptor.IA);
			JA = baseTypeDescriptor.JA;
		}

	    /// <summary>
	    /// Call this with a member descriptor to indicate this member is the tag that chooses the sub-type of T
	    /// that actually gets loaded from JSON.
	    /// </summary>
	    public void EA(AOF mem)
	    {
	        // The type's static non-public _typesByTag dictionary is read once here, and FA
	        // captures that instance, so its entries are looked up at decode time.
	        KA = mem.I;
	        AA = mem.Z;
	        var typesByTagField = Z.GetField(
	            "_typesByTag", BindingFlags.Static | BindingFlags.NonPublic);
	        if (typesByTagField == null)
	            throw new Exception(ErrorPrefix() + "Missing _typesByTag field in " + Z + "!");
	        var table = (Dictionary<object, Type>)typesByTagField.GetValue(null);
	        FA = j => {
	            Type res;
	            if (!table.TryGetValue(j, out res))
	                throw new Exception(ErrorPrefix() + "Unknown type tag " + j);
	            return res;
	        };
	    }

	    /// <summary>
	    /// Returns the type of the object that should be loaded, given the json
	    /// This isn't safe for nulls, but that shouldn't happen for tags.
	    /// </summary>
	    public Type CA(NXF json)
	    {
	        // With no tag member, the described type itself is loaded; otherwise the tag value is
	        // decoded with its own type and mapped through FA.
	        if (KA == null)
	            return Z;
	        return FA(DecodeJson(AA, json.WF(KA)));
	    }
	}

	/// <summary>
	/// One JSON member of a type, with accessors that XA fills in.
	/// </summary>
	public sealed class AOF {
	    // JSON name.
	    public readonly string I;
	    // Member type.
	    public readonly Type Z;
	    // Ignored when hashing.
	    public readonly bool KA;
	    // May be missing from the JSON.
	    public readonly bool AA;
	    // Key member of mapped dictionary items.
		public readonly string FA;

	    /// <summary>
	    /// Setter; left null for type tag members, and DecodeJson skips any member whose setter is
	    /// null.
	    /// </summary>
	    public Action<object, object> IA;
		public Func<object, object> JA;

		public AOF(MemberInfo field, Type type, bool ignoreInHash, bool optional) {
			I = ToJsonName(field.Name);
			Z = type;
			KA = ignoreInHash;
		    AA = optional;
		    // A BUF attribute on the member supplies the item key name that is passed as mappedBy
		    // when its dictionary is encoded, decoded or hashed.
		    var keyAttribute = GetAttribute<BUF>(field);
		    FA = keyAttribute != null ? keyAttribute.ItemKeyFieldName : null;
		}
	}

	static string ErrorPrefix() { return string.Empty; }

	/// <summary>
	/// Shared by all calls and never cleared; each type is described once.
	/// </summary>
	static readonly Dictionary<Type, KOF> TypeCache = new Dictionary<Type, KOF>();
	/// <summary>
	/// Default instances of value types, used to tell whether an optional struct member holds its
	/// default.
	/// </summary>
	static readonly Dictionary<Type, object> TypeDefaults = new Dictionary<Type, object>();
	static readonly Type[] Type0s = new Type[0];
	static readonly object[] Obj0s = new object[0];
	static readonly Type[] Type1ints = { typeof(int) };
	
	public static T UA<T>(NXF json) {
		return (T)DecodeJson(typeof(T), json);
	}

	/// <summary>
	/// True for long, int, bool, string, float, enums, and any type those are assignable to, such
	/// as object.
	/// </summary>
	public static bool OA(Type type) {
		return type.IsAssignableFrom(FA) || type.IsAssignableFrom(IA) || type.IsAssignableFrom(JA) 
			|| type.IsAssignableFrom(EA) || type.IsEnum || type.IsAssignableFrom(CA);
	}

	public static KOF XA(Type type) {
		// We don't class simple types as types to deal with in this context.

		KOF descriptor;
		if (TypeCache.TryGetValue(type, out descriptor))
			return descriptor;
		
		var baseType = type.BaseType;
		// The base type is described first, so base members appear earlier in IA and win over
		// same-named members found later.
		descriptor = baseType == null ? new KOF() : new KOF(XA(baseType));
		descriptor.Z = type;
		descriptor.I = type.GetConstructor(
			BindingFlags.Instance
			| BindingFlags.Public
			| BindingFlags.NonPublic,
			null,
			Type.EmptyTypes,
			null);

		// GetFields also returns inherited public fields; the duplicate-name check below drops
		// them because the base descriptor already holds them.
		foreach (var field in type.GetFields(
			BindingFlags.Instance
			| BindingFlags.Public
			| BindingFlags.NonPublic)) {
			var jsonPropertyAttribute = GetAttribute<JsonAttribute>(field);
			if (jsonPropertyAttribute == null)
				continue;
			var mem = new AOF(field, field.FieldType, jsonPropertyAttribute.IgnoreInHash, jsonPropertyAttribute.Optional);
			if (descriptor.IA.Any(other => other.I == mem.I))
					// Ignore shadowed fields, it doesn't make sense to have ambiguous members for running backwards.
					continue;
			var myField = field;
			mem.JA = myField.GetValue;
		    // At most one tag per type, including tags inherited from base descriptors, because KA
		    // is copied from the base.
		    if (jsonPropertyAttribute.TypeTag) {
		        if (descriptor.KA != null)
		            throw new Exception(ErrorPrefix() + "More than one type tag defined in " + type + "!");

                descriptor.EA(mem);
		    }
		    else {
			    // For tags, we never set from JSON because we don't set the actual tag on decode.			
		        mem.IA = myField.SetValue;
		    }

			descriptor.IA.Add(mem);
		}

		foreach (var prop in type.GetProperties(
			BindingFlags.Instance
			| BindingFlags.Public
			| BindingFlags.NonPublic)) {
			var jsonPropertyAttribute = GetAttribute<JsonAttribute>(prop);
			if (jsonPropertyAttribute == null)
				continue;
			var mem = new AOF(prop, prop.PropertyType, jsonPropertyAttribute.IgnoreInHash, jsonPropertyAttribute.Optional);
			if (descriptor.IA.Any(other => other.I == mem.I))
					// Ignore shadowed properties, it doesn't make sense to have ambiguous members for running backwards.
					continue;
			var myProp = prop;
			mem.JA = j => myProp.GetValue(j, null);

			if (jsonPropertyAttribute.TypeTag) {
				if (descriptor.KA != null)
					throw new Exception(ErrorPrefix() + "More than one type tag defined in " + type + "!");

                descriptor.EA(mem);
			}
			else {
				// For tags, we never set from JSON because we don't set the actual tag on decode.
                mem.IA = (j, value) => myProp.SetValue(j, value, null);
			}

			descriptor.IA.Add(mem);
		}

	    // DeclaredOnly looks only at this type's methods; the first one marked VUF replaces any
	    // inherited JA, and if none is marked the base's JA stays.
	    foreach (var method in type.GetMethods(
	        BindingFlags.Instance
	        | BindingFlags.Public
	        | BindingFlags.NonPublic
	        | BindingFlags.DeclaredOnly)) {
	        var jsonMethodAttribute = GetAttribute<VUF>(method);
	        if (jsonMethodAttribute != null) {
	            descriptor.JA = method;
	            break;
	        }
	    }

		// Cached only after the descriptor is complete; the recursive call for the base type above
		// fills its own entry first.
		TypeCache[type] = descriptor;
		return descriptor;
	}

	static T GetAttribute<T>(MemberInfo info) where T : Attribute {
		// Inherited attributes count, and only the first match is used.
		object[] attribs = info.GetCustomAttributes(typeof(T), true);

		if (attribs.Length > 0)
			return (T)attribs[0];
		return null;
	}

	static KOF GetDescriptorOfEncodedJson(Type type, NXF json) {
		var descriptor = XA(type);
		var resType = descriptor.CA(json);
		KOF res;
		// If the tag resolves to a subtype, that subtype's own descriptor supplies the constructor
		// and member list.
		if (resType == type)
			res = descriptor;
		else
			res = XA(resType);
		return res;
	}

	private static object DecodeJson(Type type, NXF json, string mappedBy = null) {
		// Checks run in this order, so a target of type object takes the first branch and is
		// decoded as a long.
		if (type.IsAssignableFrom(FA)) {
			// All ints are supercast to longs.
			return json.SA;
		} else if (type.IsAssignableFrom(IA)) {
			// All ints are supercast to longs.
			return (int) json.SA;
        } else if (type.IsAssignableFrom(JA)) {
            return json.YA;
		} else if (type.IsAssignableFrom(EA)) {
			return json.HA;
        } else if (type.IsEnum) {
            return Enum.Parse(type, json.HA);
        } else if (type.IsAssignableFrom(CA)) {
            return json.XA;
		} else if (type.IsGenericType) {
			// Designed for: List<>, HashSet<>, and Dictionary<,>.
			var genericType = type.GetGenericTypeDefinition();
			var containedTypes = type.GetGenericArguments();

			var isList = genericType.IsAssignableFrom(I);
			var isHashSet = genericType.IsAssignableFrom(Z);
			if (isList || isHashSet) {
				var containedType = containedTypes[0];
				var argumentsListSize = json.CA == null ? 0 : json.CA.Count;
				var list = isList
					? type.GetConstructor(Type1ints).Invoke(new object[] {argumentsListSize})
					: type.GetConstructor(Type0s).Invoke(Obj0s);
				// When json.CA is null the collection stays empty rather than failing.
				if (json.CA != null) {
					var listAdder = type.GetMethod("Add");
					var listArguments = new object[1];
					for (var i = 0; i < json.CA.Count; i++) {
						var listEntryJson = json.CA[i];
						listArguments[0] = DecodeJson(containedType, listEntryJson);
						listAdder.Invoke(list, listArguments);
					}
				}
				return list;
			} else if (genericType.IsAssignableFrom(KA) || genericType.IsAssignableFrom(AA)) {
				var keyType = containedTypes[0];
				var valueType = containedTypes[1];
				var argumentsListSize = json.CA == null ? 0 : json.CA.Count;
				var dict = type.GetConstructor(Type1ints).Invoke(new object[] {argumentsListSize});
				var adder = type.GetMethod("Add", new[] {keyType, valueType});
				var arguments = new object[2];
				// Without mappedBy the dictionary comes from a JSON object whose member names are
				// the keys.
				if (string.IsNullOrEmpty(mappedBy)) {
					// If we're a dictionary with no mappings, we must have strings for keys: JSON is restricted to this, 
					// and we have no way to get the right key otherwise!
					if (keyType != typeof(string)) {
						throw new Exception(ErrorPrefix() + "Only strings can be used as keys without MappedBy attribute");
					} else if (json.RA != null) {
						foreach (KeyValuePair<string, NXF> kvp in json) {
							var key = kvp.Key;
							var value = kvp.Value;
							arguments[0] = key;
							arguments[1] = DecodeJson(valueType, value);
							adder.Invoke(dict, arguments);
						}
					}
				} else {
					// With mappedBy the JSON is an array of items, and each key is decoded from
					// the item's mappedBy member; for example, with mappedBy "id" the item
					// {"id":"a",...} is added under key "a".
					if (json.CA != null) {
						foreach (var kvp in json.CA) {
							var key = kvp.WF(mappedBy);
							arguments[0] = DecodeJson(keyType, key);
							arguments[1] = DecodeJson(valueType, kvp);
							adder.Invoke(dict, arguments);
						}
					}
				}
				return dict;
			}
			throw new Exception(ErrorPrefix() + "Unsupported JSON type: " + type);
		} else {
			var descriptor = GetDescriptorOfEncodedJson(type, json);
		    if (descriptor.I == null) {
		        throw new Exception(ErrorPrefix() + "Missing empty constructor for type " + descriptor.Z + " / " + type);
		    }
		    // The instance is created first, then each member is decoded and set in descriptor
		    // order.
		    var res = descriptor.I.Invoke(Obj0s);
		    foreach (var mem in descriptor.IA) {
		        if (mem.IA != null) {
		            var memberJSON = json.WF(mem.I);
		            // When KF is set, an optional member keeps whatever value the constructor gave
		            // it, and a mandatory one throws.
		            if (memberJSON.KF) {
		                if (mem.AA)
		                    continue;
		                else
		                    throw new Exception(ErrorPrefix() + "No value for mandatory field " + mem.I);
		            }
		            mem.IA(res, DecodeJson(mem.Z, memberJSON, mem.FA));
		        }
		    }
		    if (descriptor.JA != null)
		    {
		        try
		        {
		            // Runs only after every member is set, so the method sees the fully decoded
		            // object.
		            descriptor.JA.Invoke(res, null);
		        }
		        catch (TargetInvocationException ex)
		        {
		            // The inner exception is thrown in place of the reflection wrapper.
		            throw ex.GetBaseException();
		        }
		    }
		    return res;
		}
	}

	static object GetEmptyContstructData(Type type) {
		object result;
		if (!TypeDefaults.TryGetValue(type, out result)) {
			// For a value type this creates its zeroed default, for example 0 for int.
			result = Activator.CreateInstance(type);
			TypeDefaults[type] = result;
		}
		return result;
	}
	
	public static NXF DA(
		object obj,
		string mappedBy = null) {
		// Null encodes as a default-constructed NXF, and null members of objects are left out
		// altogether.
		if (obj == null)
			return new NXF();
		
		var type = obj.GetType();
		// obj.GetType() is the runtime type, so these checks match the exact primitive, enum or
		// string.
		if (type.IsAssignableFrom(FA)) {
			return new NXF((long) obj);
	    } else if (type.IsAssignableFrom(IA)) {
            return new NXF((int)obj);
	    } else if (type.IsAssignableFrom(JA)) {
	        return new NXF((bool)obj);
	    } else if (type.IsAssignableFrom(EA)) {
			return NXF.NA((string) obj);
		} else if (type.IsEnum) {
			return NXF.NA(obj.ToString());
		} else if (type.IsAssignableFrom(CA)) {
			return new NXF((float) obj);
		} else if (type.IsGenericType) {
			var genericType = type.GetGenericTypeDefinition();
			if (genericType.IsAssignableFrom(I) || genericType.IsAssignableFrom(Z)) {
				var array = new NXF(NXF.Type.Array);
				foreach (var each in (IEnumerable) obj) {
					array.EF(DA(each));
				}
				return array;
			} else if (genericType.IsAssignableFrom(KA) || genericType.IsAssignableFrom(AA)) {
                // We will only consider keys when the mapping is null and keys are strings!
                if (mappedBy == null) {
                    var enumerator = (IDictionaryEnumerator) type.GetMethod("GetEnumerator").Invoke(obj, Obj0s);
                    var dict = new NXF(NXF.Type.Object);
                    while (enumerator.MoveNext()) {
                        dict.CF((string) enumerator.Key, DA(enumerator.Value));
                    }
                    return dict;
                } else {
				    // With mappedBy only the values are written, as an array; each value must
				    // carry its own key member so DecodeJson can rebuild the keys.
				    var array = new NXF(NXF.Type.Array);
                    var valuesProperty = type.GetProperty("Values");
                    var valueEnumerator = (IEnumerable) valuesProperty.GetValue(obj, null);
                    foreach (var each in valueEnumerator) {
                        array.EF(DA(each));
                    }
    				return array;
                }
			}
			throw new Exception(ErrorPrefix() + "Unsupported JSON type: " + type);
		} else {
			var obj0 = new NXF(NXF.Type.Object);
			var td = XA(type);
			foreach (var mem in td.IA) {
				var value = mem.JA(obj);
				if (value == null)
					continue;
			    var vType = mem.Z;
			    // An optional value-type member equal to its default is left out; for example, an
			    // optional int holding 0 is not written.
			    bool defaultValueForStruct = mem.AA && vType.IsValueType && Equals(value, GetEmptyContstructData(vType));
			    if (!defaultValueForStruct)
			       obj0.CF(mem.I, DA(value, mem.FA));
			}
			return obj0;
		}
	}

	static string ToJsonName(string name) {
	    // Strip leading '_', then lowercase the first letter.
	    name = name.TrimStart('_');
	    return name.Substring(0, 1).ToLowerInvariant() + name.Substring(1);
	}

    /// <summary>
    /// Hashes a value with the same type cases and member omissions as DA, so values that encode
    /// alike hash alike. Null hashes to uint.MaxValue.
    /// </summary>
    public static uint PA(object obj, bool anyType = false, string mappedBy = null) {
		if (obj == null)
			return uint.MaxValue;
		
		var type = obj.GetType();
		if (type.IsAssignableFrom(FA)) {
			return ZUF.XA((long) obj);
		} else if (type.IsAssignableFrom(IA)) {
			return ZUF.XA((int) obj);
		} else if (type.IsAssignableFrom(JA)) {
			return ZUF.OA((bool) obj);
		} else if (type.IsAssignableFrom(EA)) {
			return ZUF.LA((string) obj);
		} else if (type.IsEnum) {
			return ZUF.LA(obj.ToString());
		} else if (type.IsAssignableFrom(CA)) {
			return ZUF.XA((float) obj);
		} else if (type.IsGenericType) {
			var genericType = type.GetGenericTypeDefinition();
			if (genericType.IsAssignableFrom(I) || genericType.IsAssignableFrom(Z)) {
				// List elements are hashed in order; HashSet elements are combined without order,
				// so enumeration order does not change the hash.
				var ordered = genericType.IsAssignableFrom(I);
				var subHasher = new ZUF(ordered);
				foreach (var each in (IEnumerable) obj) {
					subHasher.UA(PA(each, anyType));
				}
				return subHasher.QA();
			}  else if (genericType.IsAssignableFrom(KA) || genericType.IsAssignableFrom(AA)) {
                // We will only consider keys when the mapping is null!
                if (mappedBy == null) {
                    var enumerator =
                        type.GetMethod("GetEnumerator").Invoke(obj, Obj0s);
                    if (!(enumerator is IDictionaryEnumerator)) {
                        Debug.LogError("Problem for " + mappedBy + ": " + enumerator + " is not a IDictionaryEnumerator");
                        return 0;
                    }
                    var valueEnumerator = (IDictionaryEnumerator) type.GetMethod("GetEnumerator").Invoke(obj, Obj0s);
                    // Each key is mixed into its value's hash, and the pairs are combined without
                    // order.
                    var dictHasher = new ZUF(false);
                    while (valueEnumerator.MoveNext()) {
                        dictHasher.TA((string) valueEnumerator.Key, PA(valueEnumerator.Value, anyType));
                    }
                    return dictHasher.QA();
                } else {
                    var valuesProperty = type.GetProperty("Values");
                    var valueEnumerator = (IEnumerable) valuesProperty.GetValue(obj, null);
				    // Mapped dictionaries hash only their values, matching DA, which writes only
				    // the values.
				    var subHasher = new ZUF(false);
                    foreach (var each in valueEnumerator) {
                        subHasher.UA(PA(each, anyType));
                    }
                    return subHasher.QA();
                }
			} else {
				throw new Exception(ErrorPrefix() + "Unsupported hash type: " + type);
			}
		} else {
			var subHasher = new ZUF(false);
			var td = XA(type);
			foreach (var mem in td.IA) {
				// Members marked IgnoreInHash do not affect the result.
				if (!mem.KA) {
					var value = mem.JA(obj);
				    var vType = mem.Z;
				    // We skip null members just to normalize the representation.
				    bool defaultValueForStruct = mem.AA && vType.IsValueType && Equals(value, GetEmptyContstructData(vType));
				    if (value != null && !defaultValueForStruct)
						subHasher.TA(mem.I, PA(value, false, mem.FA));
				}
			}
			return subHasher.QA();
		}
	}
}

}
