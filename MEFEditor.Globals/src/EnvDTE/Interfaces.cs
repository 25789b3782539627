/*
 * These are COM interop declarations for the Visual Studio automation model, used to walk a
 * solution's projects down to the source text of individual code elements. Because each type
 * carries TypeIdentifier with ComImport and a Guid, the runtime treats it as equivalent to any
 * other interop type with the same identity. The CLR therefore casts the COM objects Visual Studio
 * returns straight to these interfaces. Calls go through the DispId on each accessor. A typical
 * path runs from Projects to Project, ProjectItems, ProjectItem, FileCodeModel and CodeElements,
 * then to CodeElement. From there it goes to a TextPoint, then an EditPoint, and finally to
 * GetText.
 */
namespace EnvDTE
{
  using System;
  using System.Collections;
  using System.Reflection;
  using System.Runtime.InteropServices;

  /// <summary>
  /// Handlers receive the two TextPoints that bound the changed text. Hint is passed through as a
  /// raw int and is not interpreted here.
  /// </summary>
  [TypeIdentifier("80cc9f66-e7d8-4ddd-85b6-d9e6cd0e93e2", "EnvDTE._dispTextEditorEvents_LineChangedEventHandler")]
  public delegate void _dispTextEditorEvents_LineChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)] TextPoint StartPoint, [MarshalAs(UnmanagedType.Interface)] TextPoint EndPoint, int Hint);

  /// <summary>
  /// No member has an explicit value, so numbering follows declaration order starting at zero. For
  /// example, vsCMElementOther is 0, vsCMElementNamespace is 5 and vsCMElementModule is 39.
  /// Inserting or reordering a member shifts every later value, and then CodeElement.Kind would no
  /// longer match what the COM side returns.
  /// </summary>
  [TypeIdentifier("80cc9f66-e7d8-4ddd-85b6-d9e6cd0e93e2", "EnvDTE.vsCMElement")]
  public enum vsCMElement
  {
    vsCMElementOther,
    vsCMElementClass,
    vsCMElementFunction,
    vsCMElementVariable,
    vsCMElementProperty,
    vsCMElementNamespace,
    vsCMElementParameter,
    vsCMElementAttribute,
    vsCMElementInterface,
    vsCMElementDelegate,
    vsCMElementEnum,
    vsCMElementStruct,
    vsCMElementUnion,
    vsCMElementLocalDeclStmt,
    vsCMElementFunctionInvokeStmt,
    vsCMElementPropertySetStmt,
    vsCMElementAssignmentStmt,
    vsCMElementInheritsStmt,
    vsCMElementImplementsStmt,
    vsCMElementOptionStmt,
    vsCMElementVBAttributeStmt,
    vsCMElementVBAttributeGroup,
    vsCMElementEventsDeclaration,
    vsCMElementUDTDecl,
    vsCMElementDeclareDecl,
    vsCMElementDefineStmt,
    vsCMElementTypeDef,
    vsCMElementIncludeStmt,
    vsCMElementUsingStmt,
    vsCMElementMacro,
    vsCMElementMap,
    vsCMElementIDLImport,
    vsCMElementIDLImportLib,
    vsCMElementIDLCoClass,
    vsCMElementIDLLibrary,
    vsCMElementImportStmt,
    vsCMElementMapEntry,
    vsCMElementVCBase,
    vsCMElementEvent,
    vsCMElementModule,
  }

  [TypeIdentifier, Guid("B1F42514-91CD-4D3A-8B25-A317D8032B24")]
  [DefaultMember("Name")]
  [ComImport]
  public interface CodeClass
  {
    /// <summary>
    /// DispId 0 is the dispatch value member, which is why DefaultMember on the interface names
    /// Name.
    /// </summary>
    string Name { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0)] [param: MarshalAs(UnmanagedType.BStr)] set; }
    
    /// <summary>
    /// Parent is marshalled as IDispatch and typed object because the container may be a namespace,
    /// a class or something else. Callers must test it against the interfaces in this namespace
    /// before using it.
    /// </summary>
    object Parent { [DispId(31)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
  }

  [Guid("0CFBC2B6-0D4E-11D3-8997-00C04F688DDE"), TypeIdentifier]
  [ComImport]
  public interface CodeElement
  {
    DTE DTE { [DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    CodeElements Collection { [DispId(2)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    string Name { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0)] [param: MarshalAs(UnmanagedType.BStr)] set; }

    string FullName { [DispId(3)] [return: MarshalAs(UnmanagedType.BStr)] get; }

    ProjectItem ProjectItem { [DispId(4)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    /// <summary>
    /// The int from COM is read as vsCMElement, so it depends on the declaration order of that
    /// enum.
    /// </summary>
    vsCMElement Kind { [DispId(5)] get; }

    bool IsCodeType { [DispId(6)] get; }

    vsCMInfoLocation InfoLocation { [DispId(7)] get; }

    CodeElements Children { [DispId(8)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    string Language { [DispId(9)] [return: MarshalAs(UnmanagedType.BStr)] get; }

    TextPoint StartPoint { [DispId(10)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    TextPoint EndPoint { [DispId(11)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    /// <summary>
    /// UnmanagedType.Struct marshals the value as a VARIANT, so the managed result is whatever
    /// boxed object that VARIANT holds.
    /// </summary>
    object ExtenderNames { [DispId(12)] [return: MarshalAs(UnmanagedType.Struct)] get; }

    string ExtenderCATID { [DispId(14)] [return: MarshalAs(UnmanagedType.BStr)] get; }

    /// <summary>
    /// Unlike the StartPoint property, this call takes a part selector. Callers that omit it get
    /// vsCMPartWholeWithAttributes, so attributes are included in the range.
    /// </summary>
    [DispId(15)]
    [return: MarshalAs(UnmanagedType.Interface)]
    TextPoint GetStartPoint([In] vsCMPart Part = vsCMPart.vsCMPartWholeWithAttributes);

    [DispId(16)]
    [return: MarshalAs(UnmanagedType.Interface)]
    TextPoint GetEndPoint([In] vsCMPart Part = vsCMPart.vsCMPartWholeWithAttributes);
  }

  [TypeIdentifier, ComImport, Guid("0CFBC2B5-0D4E-11D3-8997-00C04F688DDE")]
  [DefaultMember("Item")]
  public interface CodeElements : IEnumerable
  {
    /// <summary>
    /// DispId -4 is the standard new-enum id. The custom marshaler wraps the COM enumerator as a
    /// .NET IEnumerator so foreach works over the collection. The member is declared new so that
    /// this marshalled version replaces the one inherited from IEnumerable.
    /// </summary>
    [DispId(-4)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    new IEnumerator GetEnumerator();

    int Count { [DispId(3)] get; }
  }

  [Guid("0CFBC2B9-0D4E-11D3-8997-00C04F688DDE"), DefaultMember("Name")]
  [TypeIdentifier]
  [ComImport]
  public interface CodeFunction 
  {
    object Parent { [DispId(31)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
  }

  [Guid("0CFBC2B8-0D4E-11D3-8997-00C04F688DDE"), DefaultMember("Name"), TypeIdentifier]
  [ComImport]
  public interface CodeNamespace 
  {
    string Name { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0)] [param: MarshalAs(UnmanagedType.BStr)] set; }

    object Parent { [DispId(31)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }
  }

  [Guid("0CFBC2BB-0D4E-11D3-8997-00C04F688DDE"), TypeIdentifier, DefaultMember("Name")]
  [ComImport]
  public interface CodeProperty
  {
    /// <summary>
    /// Unlike the other Parent accessors, this one is declared as a CodeClass interface rather than
    /// IDispatch, so no runtime type test is needed.
    /// </summary>
    CodeClass Parent { [DispId(31)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  [TypeIdentifier, Guid("0CFBC2BC-0D4E-11D3-8997-00C04F688DDE")]
  [ComImport]
  public interface CodeTypeRef
  {
    /// <summary>
    /// Gives the type's fully qualified name as a string, which suits comparing types by name.
    /// </summary>
    string AsFullName { [DispId(7)] [return: MarshalAs(UnmanagedType.BStr)] get; }
  }

  [Guid("0CFBC2BA-0D4E-11D3-8997-00C04F688DDE"), DefaultMember("Name"), TypeIdentifier]
  [ComImport]
  public interface CodeVariable
  {
    object Parent { [DispId(31)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

    /// <summary>
    /// The initializer is read and written as a VARIANT, so both the getter and the setter use
    /// object.
    /// </summary>
    object InitExpression { [DispId(33)] [return: MarshalAs(UnmanagedType.Struct)] get; [DispId(33)] [param: MarshalAs(UnmanagedType.Struct)] set; }

    /// <summary>
    /// The attributes applied to the variable come back as a CodeElements collection and can be
    /// enumerated like any other.
    /// </summary>
    CodeElements Attributes { [DispId(38)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  [Guid("90813589-FE21-4AA4-A2E5-053FD274E980"), TypeIdentifier]
  [ComImport]
  public interface Configuration
  {
    Properties Properties { [DispId(7)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  [Guid("9043FDA1-345B-4364-900F-BC8598EB8E4F"), TypeIdentifier, DefaultMember("Item")]
  [ComImport]
  public interface ConfigurationManager : IEnumerable
  {
    /// <summary>
    /// This is the entry to build settings. Its Properties are then looked up by key through
    /// Properties.Item and read through Property.Value.
    /// </summary>
    Configuration ActiveConfiguration { [DispId(13)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  [TypeIdentifier, ComImport, Guid("C1FFE800-028B-4475-A907-14F51F19BB7D")]
  public interface EditPoint : TextPoint
  {
    /// <summary>
    /// PointOrCount is marshalled as a VARIANT, so any boxed object can be passed. For example, a
    /// caller can pass a code element's EndPoint to read the text between this point and that one.
    /// </summary>
    [DispId(134)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetText([In, MarshalAs(UnmanagedType.Struct)] object PointOrCount);
  }

  [TypeIdentifier, Guid("ED1A3F99-4477-11D3-89BF-00C04F688DDE")]
  [ComImport]
  public interface FileCodeModel
  {
    /// <summary>
    /// Holds the file's top-level code elements. Nested elements are reached through each
    /// CodeElement's Children.
    /// </summary>
    CodeElements CodeElements { [DispId(4)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  [DefaultMember("Name"), Guid("866311E6-C887-4143-9833-645F5B93F6F1"), TypeIdentifier]
  [ComImport]
  public interface Project 
  {
    string Name { [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(0)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }

    ProjectItems ProjectItems { [DispId(202)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    /// <summary>
    /// Returned as IDispatch, so the concrete object depends on the project type and must be cast
    /// by the caller.
    /// </summary>
    object Object { [DispId(205)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

    string FullName { [DispId(209)] [return: MarshalAs(UnmanagedType.BStr)] get; }

    ConfigurationManager ConfigurationManager { [DispId(213)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  [TypeIdentifier, Guid("0B48100A-473E-433C-AB8F-66B9739AB620"), DefaultMember("Name")]
  [ComImport]
  public interface ProjectItem 
  {
    /// <summary>
    /// This is the step that leads from a project item to its parsed code elements.
    /// </summary>
    FileCodeModel FileCodeModel { [DispId(117)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    Project ContainingProject { [DispId(121)] [return: MarshalAs(UnmanagedType.Interface)] get; }
  }

  [TypeIdentifier, DefaultMember("Item"), ComImport, Guid("8E2F1269-185E-43C7-8899-950AD2769CCF")]
  public interface ProjectItems : IEnumerable
  {
    [DispId(-4)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    new IEnumerator GetEnumerator();
  }

  [Guid("E3EC0ADD-31B3-461F-8303-8A5E6931257A"), DefaultMember("Item"), TypeIdentifier]
  [ComImport]
  public interface Projects : IEnumerable 
  {
    /// <summary>
    /// The index is a VARIANT, so a boxed name or number can be passed. DispId 0 makes this the
    /// collection's default member.
    /// </summary>
    [DispId(0)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Project Item([In, MarshalAs(UnmanagedType.Struct)] object index);

    [DispId(-4)]
    [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    new IEnumerator GetEnumerator();
  }

  [Guid("4CC8CCF5-A926-4646-B17F-B4940CAED472"), TypeIdentifier, DefaultMember("Item")]
  [ComImport]
  public interface Properties : IEnumerable
  {
    /// <summary>
    /// As with Projects.Item, the key travels as a VARIANT, and DispId 0 makes this the default
    /// indexer.
    /// </summary>
    [DispId(0)]
    [return: MarshalAs(UnmanagedType.Interface)]
    Property Item([In, MarshalAs(UnmanagedType.Struct)] object index);
  }

  [TypeIdentifier, Guid("7B988E06-2581-485E-9322-04881E0600D0"), DefaultMember("Value")]
  [ComImport]
  public interface Property 
  {
    /// <summary>
    /// Value is the default member at DispId 0 and moves as a VARIANT in both directions.
    /// </summary>
    object Value { [DispId(0)] [return: MarshalAs(UnmanagedType.Struct)] get; [DispId(0)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
  }

  [TypeIdentifier, Guid("7F59E94E-4939-40D2-9F7F-B7651C25905D")]
  [ComImport]
  public interface TextPoint 
  {
    TextDocument Parent { [DispId(2)] [return: MarshalAs(UnmanagedType.Interface)] get; }

    /// <summary>
    /// This is an int character offset from the start of the document, so two points can be
    /// compared or subtracted to get a length.
    /// </summary>
    int AbsoluteCharOffset { [DispId(13)] get; }

    /// <summary>
    /// An EditPoint is needed to read text, because only EditPoint declares GetText. It also
    /// derives from TextPoint, so it can be used wherever a plain point is expected.
    /// </summary>
    [DispId(34)]
    [return: MarshalAs(UnmanagedType.Interface)]
    EditPoint CreateEditPoint();
  }
}
