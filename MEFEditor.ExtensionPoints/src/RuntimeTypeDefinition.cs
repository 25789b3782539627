/*
 * Abstract base for type definitions implemented natively instead of being interpreted. Derived
 * classes set the raw name, alias, static flag, base type and interfaces through protected fields.
 * They register methods with AddMethod and members with AddMember. MethodDefinitions returns a
 * preset array when one is assigned, and otherwise a snapshot of the registered methods. By
 * default the type loads no data directly and reports null for its dependencies and exports.
 */
using System;
using System.Collections.Generic;
using System.Linq;



using MEFEditor.ExtensionPoints;
using MEFEditor;

namespace MEFEditor.ExtensionPoints {
  public abstract class RuntimeTypeDefinition : ITypeDefinition {
    List<IMethodDefinition> _methods=new List<IMethodDefinition>();

    /// <summary>
    /// Implemented by each runtime type; the runtime assembly is passed in so its routines can be
    /// prepared.
    /// </summary>
    public abstract bool PreloadRoutines(ITypeLoadingConnector connector, IAssembly runtime);

    public string RawName {
      get{
      return _rawName;
      }
    }

    protected string _alias = null;
    public string Alias {
      get {
        return _alias;
      }
    }

    protected bool _isStatic = false;
    public bool IsStatic {
      get {
        return _isStatic;
      }
    }

    /// <summary>
    /// Wraps data in an interpreter instance whose type name is the full CLR name of T.
    /// </summary>
    protected IInstance createInstance<T>(IExecInfo info, T data) {
      return info.InstanceCreator.CreateInstance(typeof(T).FullName, data);
    }

    /// <summary>
    /// Checks whether the creator turns data into a value of TypeDef. It creates an instance and
    /// compares its Value with compareTo, or with data itself when compareTo is null. It returns
    /// false when no instance comes back.
    /// </summary>
    protected bool TestValueField<TypeDef>(object data, ITypeLoadingConnector connector, object compareTo = null) {
      string type=typeof(TypeDef).FullName;

      IInstance inst=connector.InstanceCreator.CreateInstance(type, data);

      if(compareTo==null)
        compareTo=data;

      // Value equality, so a boxed value type matches an equal value boxed elsewhere.
      return inst!=null && object.Equals(inst.Value, compareTo);
    }

    protected IMethodDefinition[] _methodDefinitions=null;
    /// <summary>
    /// A non-null _methodDefinitions replaces the AddMethod list entirely, and the two are never
    /// merged. Without it, each read builds a new array.
    /// </summary>
    public IMethodDefinition[] MethodDefinitions {
      get {
        if(_methodDefinitions!=null)
          return _methodDefinitions;
        return _methods.ToArray();
      }
    }

    protected List<IMemberDefinition> _members=new List<IMemberDefinition>();
    public IMemberDefinition[] Members {
      get {
        return _members.ToArray();
      }
    }

    protected string _baseType="System.Object";//default for all
    protected string[] _interfaces=null;

    /// <summary>
    /// The base type comes first, then the interfaces. With the defaults this gives just
    /// System.Object; setting _baseType to null leaves only the interfaces.
    /// </summary>
    public string[] BaseTypes {
      get {
        List<string> baseTypes=new List<string>();
        if(_baseType!=null)
          baseTypes.Add(_baseType);
        if(_interfaces!=null)
          baseTypes.AddRange(_interfaces);
        return baseTypes.ToArray();
      }
    }

    /// <summary>
    /// The base refuses all data, and the base DirectLoad throws NotImplementedException, so a
    /// derived type that accepts data needs both overrides.
    /// </summary>
    public virtual bool CanLoadFrom(object data) {
      return false;
    }

    public virtual void DirectLoad(IExecInfo info, object data) {
      throw new NotImplementedException("DefinitionAbstract doesnt implement DirectLoad");
    }

    public NativeInvokeInfo Create(NativeInstructions instructions, string returnType, params string[] paramTypes) {
      return new NativeInvokeInfo(instructions, returnType, paramTypes);
    }

    /// <summary>
    /// Methods are appended in call order, and nothing checks for a name that is already
    /// registered.
    /// </summary>
    public void AddMethod(string rawname, NativeInvokeInfo info, bool isVirtual = false) {
      _methods.Add(new NativeMethodDefinition(rawname, info, isVirtual));
    }


    public void AddMember(string memberName, string memberType) {
      _members.Add(new DefaultMemberDefinition(memberName, memberType, false));
    }

    protected string _rawName=null;
    protected RuntimeTypeDefinition() {
    }

    /// <summary>
    /// Both properties return null instead of an empty array, so code reading them gets null for
    /// runtime types.
    /// </summary>
    public IDependency[] Dependencies {
      get {
        return null;
      }
    }

    public IExpDefinition[] SelfExports {
      get {
        return null;
      }
    }
  }
}
