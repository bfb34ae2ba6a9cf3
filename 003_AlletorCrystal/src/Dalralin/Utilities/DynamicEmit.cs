using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Dalralin.Utilities {
	/// <summary>
	/// The IL steps DynamicComparer emits, over the generator of one DynamicMethod. Branches take the
	/// long form whatever shortForm asks: a one-byte branch reaches only 127 bytes, which the code of
	/// three properties can pass.
	/// </summary>
	public class DynamicEmit {
		private readonly ILGenerator il;

		public DynamicEmit(DynamicMethod method) {
			il = method.GetILGenerator();
		}

		public Label DefineLabel() { return il.DefineLabel(); }
		public void MarkLabel(Label label) { il.MarkLabel(label); }
		public LocalBuilder DeclareLocal(Type type) { return il.DeclareLocal(type); }

		// Argument index (its address for a value type, the target of a call), then the property's value.
		public void Get(bool isValueType, int argIndex, SortProperty sortProperty) {
			LoadArgument(isValueType, argIndex);
			Call(sortProperty.Property.GetGetMethod());
		}

		public void LoadArgument(bool isValueType, int index) {
			if (isValueType)
				il.Emit(OpCodes.Ldarga_S, (byte)index);
			else
				LoadArgument(index);
		}

		public void LoadArgument(int index) { il.Emit(OpCodes.Ldarg_S, (byte)index); }
		public void StoreLocal(int index) { il.Emit(OpCodes.Stloc_S, (byte)index); }
		public void LoadLocalAddress(int index) { il.Emit(OpCodes.Ldloca_S, (byte)index); }
		public void LoadLiteral(int value) { il.Emit(OpCodes.Ldc_I4, value); }

		public void BoxIfNeeded(Type type) {
			if (type.IsValueType)
				il.Emit(OpCodes.Box, type);
		}

		// Value-type methods are called on an address; virtual methods of reference types through callvirt.
		public void Call(MethodInfo method) {
			il.Emit(method.IsVirtual && !method.DeclaringType.IsValueType ? OpCodes.Callvirt : OpCodes.Call, method);
		}

		public void Duplicate() { il.Emit(OpCodes.Dup); }
		public void Pop() { il.Emit(OpCodes.Pop); }
		public void Negate() { il.Emit(OpCodes.Neg); }
		public void Return() { il.Emit(OpCodes.Ret); }
		public void Branch(Label label, bool shortForm) { il.Emit(OpCodes.Br, label); }
		public void BranchIfNotNull(Label label, bool shortForm) { il.Emit(OpCodes.Brtrue, label); }
		public void BranchIfNonZero(Label label, bool shortForm) { il.Emit(OpCodes.Brtrue, label); }
	}
}
