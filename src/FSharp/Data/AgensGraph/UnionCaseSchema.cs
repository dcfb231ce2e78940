/*
 * Describes one case of the F# union T for reading from the database: metadata for its fields,
 * built through FieldMetadataSequence, and a constructor precomputed by FSharpValue. getValues
 * reads one value per field from a map of record fields, giving an object array in field order,
 * the shape the precomputed constructor takes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Microsoft.FSharp.Collections;
using UnionCaseInfo = Microsoft.FSharp.Reflection.UnionCaseInfo;
using UnionConstructor = Microsoft.FSharp.Core.FSharpFunc<object[], object>;



namespace FSharp.Data.AgensGraph
{
	[Serializable]
	internal sealed partial class UnionCaseSchema<T>
	{
		internal FieldMetadata[] fields;

		internal UnionCaseInfo caseInfo;

		internal UnionConstructor ctor;

		internal UnionCaseSchema(UnionCaseInfo caseInfo, FieldMetadata[] fields) {
			this.caseInfo = caseInfo;
			this.fields = fields;
			// Public and non-public binding flags let the constructor be built even for unions
			// with a private representation.
			this.ctor = Microsoft.FSharp.Reflection.FSharpValue.PreComputeUnionConstructor(caseInfo, Microsoft.FSharp.Core.FSharpOption<System.Reflection.BindingFlags>.Some(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic));
		}

		internal static UnionCaseSchema<T> Create<T0>(UnionCaseInfo caseInfo, TypeManager manager) {
			FieldMetadata[] fields;
			fields = SeqModule.ToArray<FieldMetadata>((IEnumerable<FieldMetadata>) new AgensGraphHelpers.DbValueReaders.FieldMetadataSequence(caseInfo, manager, null, 0, null));
			return new UnionCaseSchema<T>(caseInfo, fields);
		}

		internal object[] getValues(TypeConverterConfiguration config, FSharpMap<string, object> recordFields) {
			Tuple<string, object>[] array;
			FieldMetadata[] array2;
			object[] array3;
			int index;
			// Map.toArray yields the name/value pairs sorted by name; each field's value is then
			// looked up in that array by ReadFieldValue.
			array = MapModule.ToArray<string, object>(recordFields);
			array2 = this.fields;
			if (array2 == null)
			{
				throw new global::System.ArgumentNullException("array");
			}
			array3 = new object[array2.Length];
			index = 0;
			while (index < array3.Length)
			{
				array3[index] = AgensGraphHelpers.DbValueReaders.ReadFieldValue(config, array, array2[index]);
				index++;
			}
			return array3;
		}
	}
}
