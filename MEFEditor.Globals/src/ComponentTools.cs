/*
 * Decides from attribute full names whether a class, read through the EnvDTE code model, is a MEF
 * component, and turns its import and export attributes into definition objects. The static
 * constructor builds ComponentAttributes as the union of the import and export name sets, so every
 * check that uses it accepts either kind. IsComponent looks at the class attributes first, then at
 * each member through the private check helpers, and stops at the first match. The
 * GetImportsExports overloads sort the attributes of code-model fields, properties and compiled
 * Cecil fields into exports and imports. The literal and argument helpers work on attribute
 * arguments as the source text the code model reports.
 */
using MEFEditor.ExtensionPoints;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using EnvDTE80;
using Mono.Cecil;
using Mono.Collections.Generic;
using MEFEditor.Globals.ObjectModel.Generation;
using EnvDTE;

namespace MEFEditor.Globals
{
	public static class ComponentTools
	{
		#region vars
		/// <summary>
		/// Attributes are matched by full type name string, e.g.
		/// "System.ComponentModel.Composition.ImportAttribute", so ImportMany counts as an import
		/// wherever this set is used.
		/// </summary>
		public static readonly HashSet<string> ImportAttributes = new HashSet<string>() { typeof(ImportAttribute).FullName, typeof(ImportManyAttribute).FullName };
		public static readonly HashSet<string> ExportAttributes = new HashSet<string>() { typeof(ExportAttribute).FullName };
		/// <summary>
		/// Filled in the static constructor, which runs after the field initializers, so both name
		/// sets already exist when the union is built.
		/// </summary>
		public static readonly HashSet<string> ComponentAttributes;
		public static readonly string CompositionPointAttribute = typeof(MEFEditor.CompositionPointAttribute).FullName;
		public static readonly string ImportingConstructorAttribute = typeof(ImportingConstructorAttribute).FullName;
		#endregion //vars
		static ComponentTools()
		{
			ComponentAttributes = new HashSet<string>();
			ComponentAttributes.UnionWith(ImportAttributes);
			ComponentAttributes.UnionWith(ExportAttributes);
		}

		/// <summary>
		/// Says if given class has any MEF attribute
		/// </summary>
		/// <param name="cls"></param>
		/// <returns></returns>
		internal static bool IsComponent(CodeClass2 cls)
		{
			// A class counts as a component if the class itself or any field or property carries an
			// import or export attribute, or a method is a composition point or importing constructor.
			foreach (CodeAttribute2 attribute in cls.Attributes)
				if (ComponentAttributes.Contains(attribute.FullName))
					return true;

			foreach (var member in cls.Members)
			{
				if (member is CodeVariable2)
					if (checkVariable(member as CodeVariable2))
						return true;

				if (member is CodeFunction2)
					if (checkFunction(member as CodeFunction2))
						return true;

				if (member is CodeProperty2)
					if (checkProperty(member as CodeProperty2))
						return true;
			}

			return false;
		}
		/// <summary>
		/// Composition points and importing constructors make a component.
		/// </summary>
		private static bool checkFunction(CodeFunction2 function)
		{
			foreach (CodeAttribute2 attribute in function.Attributes)
			{
				var name = attribute.FullName;
				// A method needs one of these two attributes; an Import or Export attribute on a
				// method does not make the class a component.
				if (name == CompositionPointAttribute || name == ImportingConstructorAttribute)
					return true;
			}
			return false;
		}
		private static bool checkProperty(CodeProperty2 property)
		{
			foreach (CodeAttribute2 attribute in property.Attributes)
				if (ComponentAttributes.Contains(attribute.FullName))
					return true;
			return false;
		}
		/// <summary>
		/// True as soon as any attribute has the ImportingConstructor full name; the function kind
		/// is not checked here.
		/// </summary>
		internal static bool IsImportingConstructor(CodeFunction2 function)
		{
			foreach (CodeAttribute2 attribute in function.Attributes)
				if (attribute.FullName == ImportingConstructorAttribute)
					return true;
			return false;
		}
		private static bool checkVariable(CodeVariable2 variable)
		{
			foreach (CodeAttribute2 attribute in variable.Attributes)
			{
				var name = attribute.FullName;
				if (ComponentAttributes.Contains(name))
					return true;
			}
			return false;
		}
		/// <summary>
		/// Attributes of neither kind are ignored, and a variable with no matching attribute yields
		/// two empty arrays rather than null.
		/// </summary>
		internal static void GetImportsExports(CodeVariable2 variable, out IExpDefinition[] exps, out IImpDefinition[] imps)
		{
			List<IExpDefinition> exports = new List<IExpDefinition>();
			List<IImpDefinition> imports = new List<IImpDefinition>();
			foreach (CodeAttribute2 attribute in variable.Attributes)
			{
				var name = attribute.FullName;
				if (ExportAttributes.Contains(name))
					exports.Add(new ExpDefinition(attribute,variable));
				else if (ImportAttributes.Contains(name))
					imports.Add(new ImpDefinition(attribute, variable));
			}
			exps = exports.ToArray();
			imps = imports.ToArray();
		}
		internal static void GetImportsExports(CodeProperty2 property, out IExpDefinition[] exps, out IImpDefinition[] imps)
		{
			List<IExpDefinition> exports = new List<IExpDefinition>();
			List<IImpDefinition> imports = new List<IImpDefinition>();
			foreach (CodeAttribute2 attribute in property.Attributes)
			{
				var name = attribute.FullName;
				if (ExportAttributes.Contains(name))
					exports.Add(new ExpDefinition(attribute, property));
				else if (ImportAttributes.Contains(name))
					imports.Add(new ImpDefinition(attribute, property));
			}
			exps = exports.ToArray();
			imps = imports.ToArray();
		}
		/// <summary>
		/// Reads a compiled field through Mono.Cecil, passing its type and name to the definitions;
		/// here only ImportAttribute's own name is tested for imports, not the whole import set.
		/// </summary>
		internal static void GetImportsExports(FieldDefinition field, out IExpDefinition[] exps, out IImpDefinition[] imps)
		{
			List<IExpDefinition> exports = new List<IExpDefinition>();
			List<IImpDefinition> imports = new List<IImpDefinition>();
			foreach (CustomAttribute attribute in field.CustomAttributes)
			{
				var name = attribute.AttributeType.FullName;
				if (ExportAttributes.Contains(name))
					exports.Add(new ExpDefinition(attribute, field.FieldType, field.Name));
				else if (name == typeof(ImportAttribute).FullName)
					imports.Add(new ImpDefinition(attribute, field.FieldType, field.Name));
			}
			exps = exports.ToArray();
			imps = imports.ToArray();
		}
		/// <summary>
		/// A method marked with CompositionPointAttribute yields its attribute's arguments, and a
		/// parameterless constructor an empty argument list; anything else gives null.
		/// </summary>
		internal static IArgumentInfo[] GetCompositionPointArgs(CodeFunction2 function)
		{
			foreach (CodeAttribute2 attribute in function.Attributes)
			{
				// Only the first CompositionPoint attribute is used; its arguments are wrapped in
				// the order the code model lists them.
				if (attribute.FullName != CompositionPointAttribute)
					continue;
				var args = new List<IArgumentInfo>();
				foreach (CodeAttributeArgument argument in attribute.Arguments)
					args.Add(new CompositionPointArgument(argument.Value));
				return args.ToArray();
			}
			// A constructor with no parameters counts as a composition point with no arguments, so
			// it gets an empty array, while any other unmarked function gets null.
			if (function.FunctionKind == EnvDTE.vsCMFunction.vsCMFunctionConstructor && function.Parameters.Count == 0)
			{
				return new IArgumentInfo[0];
			}
			else
				return null;
		}

		/// <summary>
		/// Reads a literal attribute argument: a string, a bool, an int or null. Other text is
		/// returned as written.
		/// </summary>
		internal static object ParseLiteral(string text)
		{
			text = text.Trim();
			int intValue;
			// Verbatim string: Substring(2, Length - 3) drops the leading @" and the closing
			// quote, then doubled quotes collapse, so @"say ""hi""" gives say "hi".
			if (text.StartsWith("@\""))
				return text.Substring(2, text.Length - 3).Replace("\"\"", "\"");
			// Regular string: the quotes are cut off and backslash escapes are resolved by
			// Regex.Unescape, so "a\tb" gives a, a tab, then b.
			if (text.StartsWith("\""))
				return System.Text.RegularExpressions.Regex.Unescape(text.Substring(1, text.Length - 2));
			if (text == "true" || text == "false")
				return text == "true";
			// A value beyond the int range or with a suffix such as 5L fails here and is returned
			// as its text below.
			if (int.TryParse(text, out intValue))
				return intValue;
			return text == "null" ? null : text;
		}

		/// <summary>
		/// Named argument of an attribute, or null when absent.
		/// </summary>
		internal static string GetNamedArgument(CodeAttribute2 attribute, string name)
		{
			// The first argument with the given name wins; positional arguments have no name, so
			// they never match a non-empty name.
			foreach (CodeAttributeArgument argument in attribute.Arguments)
				if (argument.Name == name)
					return argument.Value;
			return null;
		}

		/// <summary>
		/// Values of the positional arguments of an attribute, as written in source.
		/// </summary>
		internal static string[] GetPositionalArguments(CodeAttribute2 attribute)
		{
			// Keeps source order and skips named arguments, e.g. [X("a", P = 1)] gives just "a",
			// quotes included, ready for ParseLiteral.
			var result = new List<string>();
			foreach (CodeAttributeArgument argument in attribute.Arguments)
				if (string.IsNullOrEmpty(argument.Name))
					result.Add(argument.Value);
			return result.ToArray();
		}

		/// <summary>
		/// Gets self exports.
		/// </summary>
		/// <param name="cls"></param>
		/// <returns></returns>
		internal static IExpDefinition[] GetSelfExports(CodeClass2 cls)
		{
			// Each class attribute whose name is in ComponentAttributes yields one definition
			// built from that attribute and the class.
			var selfExports = new List<IExpDefinition>();
			foreach (CodeAttribute2 attribute in cls.Attributes)
			{
				if (ComponentAttributes.Contains(attribute.FullName))
					selfExports.Add(new ExpDefinition(attribute, cls));
			}
			return selfExports.ToArray();
		}
	}
}
