/*
 * Adjusts Json.NET contracts for Unity types. ScriptableObject subclasses are created through
 * ScriptableObject.CreateInstance, and members declared on UnityEngine.Object are left out of
 * serialization.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace RENNOTIA.Json
{
	public class UnityContractResolver : DefaultContractResolver
	{
		private readonly Dictionary<Type, Func<object>> _createInstanceDelegates = new Dictionary<Type, Func<object>>();

		public static readonly UnityContractResolver Instance = new UnityContractResolver();

		protected override JsonContract CreateContract(Type objectType)
		{
			var contract = base.CreateContract(objectType);

			if (typeof(ScriptableObject).IsAssignableFrom(objectType))
			{
				Func<object> instanceDelegate;
				if( !_createInstanceDelegates.TryGetValue( objectType, out instanceDelegate ) ) {
					// Cached per type, so later contracts for the same ScriptableObject type reuse
					// one creator delegate.
					instanceDelegate = () => ScriptableObject.CreateInstance( objectType );
					_createInstanceDelegates.Add( objectType, instanceDelegate );
                 
				}
				contract.DefaultCreator = instanceDelegate;
			}

			return contract;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			var property = base.CreateProperty(member, memberSerialization);

			// Only members declared exactly on UnityEngine.Object are ignored; members declared on
			// subclasses are kept.
			if( property.DeclaringType == typeof( UnityEngine.Object ) ) {
				property.Ignored = true;
			}

			return property;
		}		
	}
}
