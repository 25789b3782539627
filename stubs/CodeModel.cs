// Stand-in for Visual Studio: the code elements of the code model, read from Roslyn's syntax and symbols.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Text;

namespace MEFEditor.Stubs
{
    /// <summary>
    /// A code element: namespace, class, interface, function, variable, property, parameter,
    /// attribute, attribute argument or using line. It keeps its proxy while a re-parse finds the
    /// same element (same kind and name, functions also by parameter types) under the same parent.
    /// </summary>
    internal class Element
    {
        private const vsCMElement _argument = (vsCMElement)vsCMElement2.vsCMElementAttributeArgument;
        private static readonly vsCMElement[] _notMembers = { vsCMElement.vsCMElementAttribute, vsCMElement.vsCMElementParameter, vsCMElement.vsCMElementImportStmt, _argument };

        internal readonly Dte Dte;
        internal readonly FileModel File;
        internal readonly Element Owner;
        internal readonly vsCMElement ElementKind;
        internal readonly object Proxy;
        internal SyntaxNode Node;
        internal string Key;
        internal string Header;
        internal bool Deleted;
        internal List<Element> ChildElements = new List<Element>();
        private readonly string _externalName, _externalFullName;

        private Element(FileModel file, Element owner, vsCMElement kind, SyntaxNode node, string key)
        {
            Dte = file.Project.Dte;
            File = file;
            Owner = owner;
            ElementKind = kind;
            Node = node;
            Key = key;
            Header = header(kind, node);
            Proxy = Com.Make<CodeElement>(this, kindInterface(kind));
        }

        /// <summary>
        /// A type outside the solution.
        /// </summary>
        internal Element(Dte dte, vsCMElement kind, string name, string fullName)
        {
            // An element built this way has no file, node or children, so its Children and Members
            // are empty, while Visual Studio lists the members of a type outside the solution from
            // its metadata.
            Dte = dte;
            ElementKind = kind;
            _externalName = name;
            _externalFullName = fullName;
            Proxy = Com.Make<CodeElement>(this, kindInterface(kind));
        }

        /// <summary>
        /// The newest interface of the kind; the proxy also carries the older ones it extends.
        /// </summary>
        private static System.Type kindInterface(vsCMElement kind)
        {
            switch (kind)
            {
                case vsCMElement.vsCMElementNamespace: return typeof(CodeNamespace);
                case vsCMElement.vsCMElementClass: return typeof(CodeClass2);
                case vsCMElement.vsCMElementInterface: return typeof(CodeInterface2);
                case vsCMElement.vsCMElementFunction: return typeof(CodeFunction2);
                case vsCMElement.vsCMElementVariable: return typeof(CodeVariable2);
                case vsCMElement.vsCMElementProperty: return typeof(CodeProperty2);
                case vsCMElement.vsCMElementParameter: return typeof(CodeParameter2);
                case vsCMElement.vsCMElementAttribute: return typeof(CodeAttribute2);
                case vsCMElement.vsCMElementImportStmt: return typeof(CodeImport);
                default: return typeof(CodeAttributeArgument);
            }
        }

        #region Members read through the proxies

        public string Language { get { return CodeModelLanguageConstants.vsCMLanguageCSharp; } }
        public DTE DTE { get { return Dte.Proxy; } }
        public ProjectItem ProjectItem { get { return File == null ? null : File.ItemProxy; } }
        public object Parent { get { return ParentObject; } }
        public CodeElements Children { get { return List(ChildElements); } }
        public CodeElements Members { get { return List(ChildElements.Where(e => !_notMembers.Contains(e.ElementKind))); } }
        public CodeElements Attributes { get { return List(ChildElements.Where(e => e.ElementKind == vsCMElement.vsCMElementAttribute)); } }
        public CodeElements Parameters { get { return List(ChildElements.Where(e => e.ElementKind == vsCMElement.vsCMElementParameter)); } }
        public CodeElements Arguments { get { return List(ChildElements.Where(e => e.ElementKind == _argument)); } }

        /// <summary>
        /// The base class (System.Object when none is written) and the interfaces, as written.
        /// </summary>
        public CodeElements Bases
        {
            get
            {
                var type = (INamedTypeSymbol)symbol;
                var bases = new List<ITypeSymbol>();
                if (ElementKind == vsCMElement.vsCMElementClass && type.BaseType != null)
                    bases.Add(type.BaseType);
                // For a class the interfaces are added here as well, whereas Visual Studio gives
                // only the base class in a class's Bases and lists its interfaces in
                // ImplementedInterfaces.
                bases.AddRange(type.Interfaces);
                return List(bases.Select(b => find(b) ?? Dte.External(b)));
            }
        }

        public string Name
        {
            get
            {
                if (File == null)
                    return _externalName;
                var identifier = Node.ChildTokens().FirstOrDefault(t => t.IsKind(SyntaxKind.IdentifierToken));
                if (identifier.RawKind != 0)
                    return identifier.Text;
                var named = Node as AttributeArgumentSyntax;
                if (named != null)
                    return named.NameEquals != null ? named.NameEquals.Name.ToString() : named.NameColon != null ? named.NameColon.Name.ToString() : "";
                return nameSyntax(Node).ToString();
            }
        }

        /// <summary>
        /// Types as <see cref="TypeName"/>; members as their type's full name, a dot and their name;
        /// an attribute as its attribute class.
        /// </summary>
        public string FullName
        {
            get
            {
                if (File == null)
                    return _externalFullName;
                switch (ElementKind)
                {
                    case vsCMElement.vsCMElementNamespace:
                        return symbol.ToDisplayString();
                    case vsCMElement.vsCMElementClass:
                    case vsCMElement.vsCMElementInterface:
                        return TypeName((ITypeSymbol)symbol);
                    case vsCMElement.vsCMElementFunction:
                    case vsCMElement.vsCMElementVariable:
                    case vsCMElement.vsCMElementProperty:
                        return Owner.FullName + "." + Name;
                    case vsCMElement.vsCMElementAttribute:
                        var info = File.Model.GetSymbolInfo(Node);
                        var constructor = info.Symbol ?? info.CandidateSymbols.FirstOrDefault();
                        return constructor != null ? TypeName(constructor.ContainingType) : Name;
                    default:
                        return Name;
                }
            }
        }

        public bool IsShared
        {
            get
            {
                var field = Node.Parent.Parent as FieldDeclarationSyntax;
                var modifiers = field != null ? field.Modifiers : ((MemberDeclarationSyntax)Node).Modifiers;
                return modifiers.Any(SyntaxKind.StaticKeyword) || modifiers.Any(SyntaxKind.ConstKeyword);
            }
        }

        public bool IsGeneric { get { return Node.ChildNodes().OfType<TypeParameterListSyntax>().Any(); } }

        public bool CanOverride
        {
            get
            {
                var method = (IMethodSymbol)symbol;
                return method.ContainingType.TypeKind == TypeKind.Interface || method.IsVirtual || method.IsAbstract || (method.IsOverride && !method.IsSealed);
            }
        }

        public vsCMOverrideKind OverrideKind
        {
            // Only an override is told apart here; a virtual, abstract or new method gives
            // vsCMOverrideKindNone, while Visual Studio reports vsCMOverrideKindVirtual,
            // vsCMOverrideKindAbstract or vsCMOverrideKindNew for them.
            get { return ((IMethodSymbol)symbol).IsOverride ? vsCMOverrideKind.vsCMOverrideKindOverride : vsCMOverrideKind.vsCMOverrideKindNone; }
        }

        public vsCMFunction FunctionKind
        {
            get { return Node is ConstructorDeclarationSyntax ? vsCMFunction.vsCMFunctionConstructor : vsCMFunction.vsCMFunctionFunction; }
        }

        public vsCMAccess Access
        {
            get
            {
                switch (symbol.DeclaredAccessibility)
                {
                    case Accessibility.Public: return vsCMAccess.vsCMAccessPublic;
                    case Accessibility.Protected: return vsCMAccess.vsCMAccessProtected;
                    case Accessibility.Internal: return vsCMAccess.vsCMAccessProject;
                    case Accessibility.ProtectedOrInternal: return vsCMAccess.vsCMAccessProjectOrProtected;
                    case Accessibility.ProtectedAndInternal: return vsCMAccess.vsCMAccessAssemblyOrFamily;
                    default: return vsCMAccess.vsCMAccessPrivate;
                }
            }
        }

        /// <summary>
        /// AsFullName is "" for a constructor.
        /// </summary>
        public CodeTypeRef Type
        {
            get
            {
                var s = symbol;
                var type = s is IMethodSymbol ? ((IMethodSymbol)s).ReturnType : s is IFieldSymbol ? ((IFieldSymbol)s).Type
                    : s is IPropertySymbol ? ((IPropertySymbol)s).Type : ((IParameterSymbol)s).Type;
                return Com.Make<CodeTypeRef>(new TypeRef(Node is ConstructorDeclarationSyntax ? "" : TypeName(type)));
            }
        }

        /// <summary>
        /// The initializer's text, or null without one.
        /// </summary>
        public object InitExpression
        {
            get
            {
                var initializer = ((VariableDeclaratorSyntax)Node).Initializer;
                return initializer == null ? null : initializer.Value.ToString();
            }
        }

        /// <summary>
        /// An attribute argument's expression.
        /// </summary>
        public string Value
        {
            get { return ((AttributeArgumentSyntax)Node).Expression.ToString(); }
        }

        public string Namespace
        {
            get { return ((UsingDirectiveSyntax)Node).Name.ToString(); }
        }

        public EnvDTE80.vsCMParameterKind ParameterKind
        {
            get
            {
                var parameter = (ParameterSyntax)Node;
                var kind = parameter.Default != null ? EnvDTE80.vsCMParameterKind.vsCMParameterKindOptional : EnvDTE80.vsCMParameterKind.vsCMParameterKindNone;
                if (parameter.Modifiers.Any(SyntaxKind.RefKeyword)) kind |= EnvDTE80.vsCMParameterKind.vsCMParameterKindRef;
                if (parameter.Modifiers.Any(SyntaxKind.OutKeyword)) kind |= EnvDTE80.vsCMParameterKind.vsCMParameterKindOut;
                if (parameter.Modifiers.Any(SyntaxKind.InKeyword)) kind |= EnvDTE80.vsCMParameterKind.vsCMParameterKindIn;
                if (parameter.Modifiers.Any(SyntaxKind.ParamsKeyword)) kind |= EnvDTE80.vsCMParameterKind.vsCMParameterKindParamArray;
                return kind;
            }
        }

        public TextPoint EndPoint { get { return GetEndPoint(vsCMPart.vsCMPartWholeWithAttributes); } }

        /// <summary>
        /// vsCMPartBody starts just after the opening brace and ends at the closing one.
        /// </summary>
        public TextPoint GetStartPoint(vsCMPart part)
        {
            return File.Point(span(part).Start);
        }

        public TextPoint GetEndPoint(vsCMPart part)
        {
            return File.Point(span(part).End);
        }

        #endregion

        internal object ParentObject
        {
            get { return Owner != null ? Owner.Proxy : File.CodeModelProxy; }
        }

        /// <summary>
        /// The whole element with its attributes.
        /// </summary>
        internal TextSpan Range { get { return span(vsCMPart.vsCMPartWholeWithAttributes); } }

        private SyntaxNode declaration
        {
            get { return ElementKind == vsCMElement.vsCMElementVariable ? Node.Parent.Parent : Node; }
        }

        private ISymbol symbol
        {
            get { return File.Model.GetDeclaredSymbol(Node); }
        }

        private TextSpan span(vsCMPart part)
        {
            if (File == null)
                throw new COMException("The element is outside the solution.");
            switch (part)
            {
                case vsCMPart.vsCMPartWholeWithAttributes:
                    return declaration.Span;
                case vsCMPart.vsCMPartBody:
                    var method = Node as BaseMethodDeclarationSyntax;
                    if (method != null && method.ExpressionBody != null)
                        return method.ExpressionBody.Expression.Span;
                    var open = braces(Node, SyntaxKind.OpenBraceToken);
                    var close = braces(Node, SyntaxKind.CloseBraceToken);
                    if (open.RawKind == 0 || close.RawKind == 0)
                        throw new COMException("The element has no body.");
                    return TextSpan.FromBounds(open.Span.End, close.SpanStart);
                // Any other part, such as vsCMPartWhole or vsCMPartNavigate, throws in this stub,
                // while Visual Studio's code model returns points for those parts.
                default:
                    throw new NotImplementedException("The stand-in for Visual Studio has no " + part);
            }
        }

        private static SyntaxToken braces(SyntaxNode node, SyntaxKind kind)
        {
            var method = node as BaseMethodDeclarationSyntax;
            var property = node as PropertyDeclarationSyntax;
            var holder = method != null ? method.Body : property != null ? (SyntaxNode)property.AccessorList : node;
            return holder == null ? default(SyntaxToken) : holder.ChildTokens().FirstOrDefault(t => t.IsKind(kind));
        }

        private static SyntaxNode nameSyntax(SyntaxNode node)
        {
            return node is NamespaceDeclarationSyntax ? ((NamespaceDeclarationSyntax)node).Name
                : node is AttributeSyntax ? ((AttributeSyntax)node).Name
                : node is UsingDirectiveSyntax ? ((UsingDirectiveSyntax)node).Name : node;
        }

        /// <summary>
        /// The element of the solution that declares the type, or null.
        /// </summary>
        private Element find(ITypeSymbol type)
        {
            foreach (var reference in type.OriginalDefinition.DeclaringSyntaxReferences)
                foreach (var project in Dte.ProjectModels)
                    foreach (var file in project.Files)
                        if (file.Tree == reference.SyntaxTree)
                            return find(file.Elements, reference.GetSyntax());
            return null;
        }

        private static Element find(List<Element> elements, SyntaxNode node)
        {
            foreach (var element in elements)
            {
                if (element.Node == node)
                    return element;
                var inner = find(element.ChildElements, node);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        internal static CodeElements List(IEnumerable<Element> elements)
        {
            return Com.Make<CodeElements>(new Items(elements.Select(e => e.Proxy).ToList()));
        }

        /// <summary>
        /// The full name of a type as Visual Studio writes it: namespaces and containing types
        /// joined by dots, generic arguments in angle brackets without spaces, e.g.
        /// "System.Collections.Generic.List&lt;System.Int32&gt;"; void is "System.Void".
        /// </summary>
        internal static string TypeName(ITypeSymbol type)
        {
            var array = type as IArrayTypeSymbol;
            if (array != null)
                return TypeName(array.ElementType) + "[" + new string(',', array.Rank - 1) + "]";
            if (type is ITypeParameterSymbol)
                return type.Name;
            var prefix = type.ContainingType != null ? TypeName(type.ContainingType) + "."
                : type.ContainingNamespace == null || type.ContainingNamespace.IsGlobalNamespace ? "" : type.ContainingNamespace.ToDisplayString() + ".";
            var named = type as INamedTypeSymbol;
            var arguments = named != null && named.Arity > 0 ? "<" + string.Join(",", named.TypeArguments.Select(TypeName)) + ">" : "";
            return prefix + type.Name + arguments;
        }

        #region Re-reading the syntax

        /// <summary>
        /// Builds the children of owner (null: the file) from the syntax node, reusing the old
        /// elements by key. Changes are noted only where changes is not null.
        /// </summary>
        internal static List<Element> Sync(FileModel file, Element owner, List<Element> old, SyntaxNode node, List<Change> changes)
        {
            var fresh = new List<Tuple<vsCMElement, SyntaxNode, string>>();
            var seen = new Dictionary<string, int>();
            foreach (var child in childNodes(owner == null ? vsCMElement.vsCMElementOther : owner.ElementKind, node))
            {
                var key = keyOf(child.Item1, child.Item2);
                int n;
                seen.TryGetValue(key, out n);
                seen[key] = n + 1;
                fresh.Add(Tuple.Create(child.Item1, child.Item2, n == 0 ? key : key + "#" + n));
            }
            var gone = old.ToDictionary(e => e.Key);
            var result = new Element[fresh.Count];
            for (var i = 0; i < fresh.Count; i++)
                if (gone.TryGetValue(fresh[i].Item3, out result[i]))
                    gone.Remove(fresh[i].Item3);
            // One element gone and one new of the same kind: a rename of the same element.
            for (var i = 0; i < fresh.Count; i++)
            {
                var kind = fresh[i].Item1;
                var candidates = gone.Values.Where(e => e.ElementKind == kind).ToArray();
                if (result[i] == null && candidates.Length == 1 && Enumerable.Range(0, fresh.Count).Count(j => result[j] == null && fresh[j].Item1 == kind) == 1)
                {
                    result[i] = candidates[0];
                    gone.Remove(candidates[0].Key);
                }
            }
            foreach (var element in gone.Values)
            {
                element.delete();
                if (changes != null)
                    changes.Add(new Change { Element = element, Deleted = true });
            }
            for (var i = 0; i < fresh.Count; i++)
            {
                var element = result[i];
                if (element == null)
                {
                    element = result[i] = new Element(file, owner, fresh[i].Item1, fresh[i].Item2, fresh[i].Item3);
                    element.ChildElements = Sync(file, element, element.ChildElements, element.Node, null);
                    if (changes != null)
                        changes.Add(new Change { Element = element, Added = true });
                    continue;
                }
                var renamed = element.Key != fresh[i].Item3;
                var newHeader = header(element.ElementKind, fresh[i].Item2);
                if (changes != null && (renamed || newHeader != element.Header))
                    changes.Add(new Change { Element = element, Kind = renamed ? vsCMChangeKind.vsCMChangeKindRename : vsCMChangeKind.vsCMChangeKindUnknown });
                element.Key = fresh[i].Item3;
                element.Node = fresh[i].Item2;
                element.Header = newHeader;
                element.ChildElements = Sync(file, element, element.ChildElements, element.Node, changes);
            }
            return result.ToList();
        }

        private void delete()
        {
            Deleted = true;
            foreach (var child in ChildElements)
                child.delete();
        }

        private static IEnumerable<Tuple<vsCMElement, SyntaxNode>> childNodes(vsCMElement kind, SyntaxNode node)
        {
            IEnumerable<SyntaxNode> members = new SyntaxNode[0];
            if (node is CompilationUnitSyntax)
                members = ((CompilationUnitSyntax)node).Usings.Cast<SyntaxNode>().Concat(((CompilationUnitSyntax)node).Members);
            else if (node is NamespaceDeclarationSyntax)
                members = ((NamespaceDeclarationSyntax)node).Usings.Cast<SyntaxNode>().Concat(((NamespaceDeclarationSyntax)node).Members);
            else if (node is TypeDeclarationSyntax)
                members = ((TypeDeclarationSyntax)node).Members;
            else if (node is BaseMethodDeclarationSyntax)
                members = ((BaseMethodDeclarationSyntax)node).ParameterList.Parameters;
            else if (node is AttributeSyntax && ((AttributeSyntax)node).ArgumentList != null)
                members = ((AttributeSyntax)node).ArgumentList.Arguments;
            var declaration = kind == vsCMElement.vsCMElementVariable ? node.Parent.Parent : node;
            var attributes = declaration.ChildNodes().OfType<AttributeListSyntax>().SelectMany(l => l.Attributes);
            foreach (var attribute in attributes)
                yield return Tuple.Create(vsCMElement.vsCMElementAttribute, (SyntaxNode)attribute);
            foreach (var member in members)
            {
                if (member is FieldDeclarationSyntax)
                    foreach (var variable in ((FieldDeclarationSyntax)member).Declaration.Variables)
                        yield return Tuple.Create(vsCMElement.vsCMElementVariable, (SyntaxNode)variable);
                // Structs, enums, delegates, events, destructors and operators fall through to
                // vsCMElementOther and get no element, unlike Visual Studio's code model, which
                // lists them among the members.
                var memberKind = member is UsingDirectiveSyntax ? vsCMElement.vsCMElementImportStmt
                    : member is NamespaceDeclarationSyntax ? vsCMElement.vsCMElementNamespace
                    : member is ClassDeclarationSyntax ? vsCMElement.vsCMElementClass
                    : member is InterfaceDeclarationSyntax ? vsCMElement.vsCMElementInterface
                    : member is MethodDeclarationSyntax || member is ConstructorDeclarationSyntax ? vsCMElement.vsCMElementFunction
                    : member is PropertyDeclarationSyntax ? vsCMElement.vsCMElementProperty
                    : member is ParameterSyntax ? vsCMElement.vsCMElementParameter
                    : member is AttributeArgumentSyntax ? _argument : vsCMElement.vsCMElementOther;
                if (memberKind != vsCMElement.vsCMElementOther)
                    yield return Tuple.Create(memberKind, member);
            }
        }

        private static string keyOf(vsCMElement kind, SyntaxNode node)
        {
            var name = node.ChildTokens().FirstOrDefault(t => t.IsKind(SyntaxKind.IdentifierToken)).Text ?? "";
            if (kind == vsCMElement.vsCMElementNamespace || kind == vsCMElement.vsCMElementAttribute || kind == vsCMElement.vsCMElementImportStmt)
                name = nameSyntax(node).ToString();
            var types = node.ChildNodes().OfType<TypeParameterListSyntax>().Select(l => "`" + l.Parameters.Count);
            var parameters = node.ChildNodes().OfType<ParameterListSyntax>()
                .Select(l => "(" + string.Join(",", l.Parameters.Select(p => p.Type == null ? "" : p.Type.ToString().Replace(" ", ""))) + ")");
            return (int)kind + ":" + name + string.Concat(types) + string.Concat(parameters);
        }

        /// <summary>
        /// The element's own text without bodies, attributes and members, to notice changes.
        /// </summary>
        private static string header(vsCMElement kind, SyntaxNode node)
        {
            var tokens = node.DescendantTokens(n => n == node || !(n is BlockSyntax || n is ArrowExpressionClauseSyntax
                || n is AttributeListSyntax || n is MemberDeclarationSyntax || n is UsingDirectiveSyntax));
            var text = string.Join(" ", tokens.Select(t => t.Text));
            var field = node.Parent == null ? null : node.Parent.Parent as FieldDeclarationSyntax;
            return kind == vsCMElement.vsCMElementVariable && field != null ? field.Modifiers + " " + field.Declaration.Type + " " + text : text;
        }

        #endregion

        /// <summary>
        /// A CodeTypeRef.
        /// </summary>
        private class TypeRef
        {
            internal TypeRef(string fullName)
            {
                AsFullName = fullName;
            }

            public string AsFullName { get; private set; }
        }
    }
}
