/*
 * Builds a Comparison<T> at runtime by emitting IL that reads the named properties of two T values
 * and chains their comparisons, then serves IComparer<T>.Compare through that delegate.
 * Initialize, which both constructors call, binds the sort properties to T, emits the method and
 * wraps it in a delegate, in that order. Calling it again replaces the comparer. The emitted code
 * compares properties left to right and returns the first nonzero result, negated for descending
 * ones. With no properties it calls T's own CompareTo(T).
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections;
using System.Collections.Generic;

namespace Dalralin.Utilities {
	/// <summary>
	/// Emits sorting logic at runtime, for fast sorting of any generic list
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public sealed class DynamicComparer<T> : IComparer<T> {
		// Returns the comparison method.
		public Comparison<T> Comparer { get  {  return comparer;   } }

		// this is the method that will do the comparison.  It's created at run time using the Reflection.Emit commands.
		private DynamicMethod method = null;

		// this is the delegate to the method above.  It's created at the bottom of the  CreateDynamicCompareMethod() method.
		private Comparison<T> comparer = null;

		// Constructor (orderBy format: '[-]PropertyName1[,[-]PropertyName2]...' e.g. 'name,-city,birthYear' means 'name asc, city desc, birthYear asc'.
		public DynamicComparer(string orderBy) 
		{  Initialize(orderBy);   }

		// Constructor from raw Sortproperty[] array.
		public DynamicComparer(SortProperty[] sortProperties)
		{ Initialize(sortProperties); }

		// Set comparison rule (see constructor description for 'orderBy' format), which must match the type T.
		public void Initialize(string orderBy)
		{    Initialize(SortProperty.ParseOrderBy(orderBy));    }
		// Set comparison rule using sortproperties.
		public void Initialize(SortProperty[] sortProperties)
		{
			// Runs first because the emitter below relies on each SortProperty's ValueType,
			// IsNullable and Descending.
			SortProperty.BindSortProperties(sortProperties, typeof(T));
			// With 'name,-city', a nonzero name result is returned at once. Equal names leave 0,
			// which is popped, and then city is compared. A city result of 3 is negated and -3 is
			// returned.
			method     = CreateDynamicCompareMethod(sortProperties);
			comparer   = (Comparison<T>)method.CreateDelegate(typeof(Comparison<T>));
		}

		/// <summary>
		/// Every call goes straight to the emitted delegate, so the reflection work is done once in
		/// Initialize and not on each comparison.
		/// </summary>
		public int Compare(T x, T y)
		{       return comparer(x, y);    }

		// Generate and assign the new dynamic sort method.
		private DynamicMethod CreateDynamicCompareMethod(SortProperty[] sortProperties)
		{
			// This is some impressive looking code, but it's actually surprisingly simple. It takes advantage of the Compare
			// methods that most Value types (all numeric types, DateTime, string) provide for us, so we don't need to know 
			// the details of how to sort numeric types, strings, etc.
			DynamicMethod dynamicMethod = 	new DynamicMethod("DynamicCompare",
				MethodAttributes.Public | MethodAttributes.Static, 
				CallingConventions.Standard, 
				typeof(int), 
				new Type[] { typeof(T), typeof(T) }, 
				typeof(T), 
				false);
			// Locals are left unzeroed. Each cached local is always stored before its address is
			// loaded, inside the same property's code.
			dynamicMethod.InitLocals = false;

			// code emitter helper class
			DynamicEmit ilGenerator = new DynamicEmit(dynamicMethod);

			// Cache of local variables by type
			Dictionary<Type, LocalBuilder> localVariables = new Dictionary<Type, LocalBuilder>();

			// Let's find out if the type we are sorting (T) is a valueType, so we don't constantly check 
			// for it on each comparison.
			bool isValueType = typeof(T).IsValueType;

			// We need to force a ret statement at the last statement.  To do this, we need to first 
			// compare against 0, before returning the result of the comparison.
			if (sortProperties.Length > 0) {
				// So we'll mark a "branch" location.  This is where the comparison
				// will need to jump to when it gets the result of its comparison back.
				Label branch = ilGenerator.DefineLabel();

				// Count to keep track of # of property items we need to compare
				int propertiesCount = sortProperties.Length;

				// Iterate and emit code for each property of the object to compare
				foreach (SortProperty sortProperty in sortProperties) {
					// This is another label, that this method is defining.  Each 
					// sort property gets its own *exit* label, where if we know we 
					// have our result, we can exit without doing additional comparisons.
					Label propLabel = ilGenerator.DefineLabel();

					// The type of the property we are sorting on.
					Type propType = sortProperty.ValueType;

					// Load the 'x' parameter
					ilGenerator.Get(isValueType, 0, sortProperty);

					// If the property is an enum, we need to box the value so that
					// the CompareTo(Object) method can be used.
					if (propType.IsEnum) {
						ilGenerator.BoxIfNeeded(propType);
					}
					else if (propType.IsValueType) {
						// CompareTo on a value type needs a managed address as its 'this', hence
						// the store and load-address steps. Nullable properties skip them because
						// Nullable.Compare takes both values by value.
						if (sortProperty.IsNullable == false) {
							// create a local variable for the target Type (cache for future sort comparisons)
							LocalBuilder local;
							// One local per property type is shared by all properties of that
							// type. This works because each value is stored and used up within its
							// own property's block, so 'a,b' with two int properties uses a single
							// int local.
							if (localVariables.TryGetValue(propType, out local) == false) {
								local = ilGenerator.DeclareLocal(propType);
								localVariables.Add(propType, local);
							}

							// Get the local variable location
							int localIndex = local.LocalIndex;

							// Store a copy of the x[property] value in the local variable.
							ilGenerator.StoreLocal(localIndex);

							// Obtain address of local property value for call to obj.CompareTo().
							// The obj.Compare method requires a pointer to the object you want to 
							// compare to the local 'obj'.  Load an address to x[property], and then 
							// the value of 'y' below, and then the call code below the else block
							// invokes the Type.CompareTo(Type) method.
							ilGenerator.LoadLocalAddress(localIndex);
						}
					}
					else {
						// Snag a copy of the object 
						ilGenerator.Duplicate();

						// Create a new label below this, and jump to it.
						Label comparisonResultLabel = ilGenerator.DefineLabel();
						// This label is reached when x's value is null and y's is not. Two nulls
						// give 0 and a null x alone gives -1, so nulls come first before any
						// descending negation.
						Label yIsNullLabel = ilGenerator.DefineLabel();

						// if x[property] != null, go to comparisonResultLabel
						ilGenerator.BranchIfNotNull(comparisonResultLabel,true);

						// x[property] was null, wipe out the last reference.
						ilGenerator.Pop();

						// Load 'y', so to compare 
						ilGenerator.Get(isValueType, 1, sortProperty);

						// if y is not null, branch to yIsNullLabel
						ilGenerator.BranchIfNotNull(yIsNullLabel,true);

						// both x[property] and y = null, so we load 0 to Result, and branch to the end.
						ilGenerator.LoadLiteral(0);

						// Only the 0 is on the stack here, matching the single int that every
						// other path leaves at propLabel. A merge point needs the same stack on
						// all incoming paths.
						ilGenerator.Branch(propLabel,propertiesCount <= 3);

						// x[property] was null and y was not, load -1 for the fact that null < (non null).
						ilGenerator.MarkLabel(yIsNullLabel);
						// This -1 reaches propLabel like a CompareTo result, so a descending
						// property negates it too. With '-name', null names then sort after
						// non-null ones.
						ilGenerator.LoadLiteral(-1);

						// Branch unconditionally to the end.
						ilGenerator.Branch(propLabel,propertiesCount <= 3);
						// Oh boy, we get to come back here when x != null.
						ilGenerator.MarkLabel(comparisonResultLabel);
					}
					// Load the 'y' parameter
					ilGenerator.Get(isValueType, 1, sortProperty); // Load "y"

					if (propType.IsEnum) {
						ilGenerator.BoxIfNeeded(propType);
					}

					// Finally we get to past a few situations where we can
					// use the type CompareTo methods.
					if (sortProperty.IsNullable) {
						// Nullable.Compare<U> puts null before any value and otherwise compares
						// the underlying values. U is the property's generic argument, for example
						// int for an int? property.
						MethodInfo nullableCompareMethod = typeof(Nullable).GetMethod("Compare");
						nullableCompareMethod = nullableCompareMethod.MakeGenericMethod(new Type[] { propType.GetGenericArguments()[0] });
						ilGenerator.Call(nullableCompareMethod);
					}
					else {
						// Lookup the CompareTo method that takes our type 
						MethodInfo compareMethod = propType.GetMethod("CompareTo", new Type[] { propType });

						// x[property].CompareTo(y[property]), leaves the result on the stack.
						ilGenerator.Call(compareMethod);
					}

					// Mark the spot for exiting sorting logic
					ilGenerator.MarkLabel(propLabel);

					// Negate result if descending
					if (sortProperty.Descending)
						ilGenerator.Negate();

					// As each propLabel exists where it exits, it's ok to 
					// do this decrement this loop iteration
					if (--propertiesCount > 0) {
						// This is the hard coded IL that determines whether we need
						// to jump back to the IL_Return label below.  If the result of 
						// the compares method in the previous  3 commands is anything 
						// other than 0, we have sorted the client's comparison, and we 
						// need to exit this method with the value of sortResult, which 
						// is on the top of the stack.
						ilGenerator.Duplicate();

						// Branch to the return if we aren't done comparing various properties.
						ilGenerator.BranchIfNonZero(branch, propertiesCount <= 3);

						// Remove the extra copy of the compare target
						ilGenerator.Pop();
					}
				}

				// Mark our return location.
				ilGenerator.MarkLabel(branch);
			}
			else {
				// Compare the whole objects of type T.
				ilGenerator.LoadArgument(isValueType, 0);
				// x, loaded above with isValueType in mind, is the target of the call, and y is
				// its plain argument.
				ilGenerator.LoadArgument(1);

				// Get the CompareTo(T) method of type T
				MethodInfo compareMethod = typeof(T).GetMethod("CompareTo", new Type[] { typeof(T) });

				// Call x.CompareTo(y), result will be on Stack at branch point(s) later.
				ilGenerator.Call(compareMethod);
			}

			// Return.
			ilGenerator.Return();

			// The caller wraps this in a Comparison<T>. The method is static with T as owner, so
			// its two parameters are x and y.
			return dynamicMethod;
		}
	}
}
