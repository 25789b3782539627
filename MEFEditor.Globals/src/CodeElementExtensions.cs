/*
 * Extension helpers over Visual Studio's code model elements. Each helper tests the element
 * against several code model interfaces, reads the member of the one that matches, and returns
 * null when none matches. GetParent and GetName recognise FakeCodeElement wrappers, and
 * RealElement unwraps them to the element they came from.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;



namespace MEFEditor.Globals
{
  public static class CodeElementExtensions
  {
    public static string GetBody(this EnvDTE.CodeElement element)
    {
      string value = null;

      // The checks are not exclusive, so an element matching more than one interface gets the
      // value of the last check it matches.
      if (element is EnvDTE80.CodeFunction2)
        value = getBody(element as EnvDTE80.CodeFunction2);

      // The as cast yields null when InitExpression is not a string.
      if (element is EnvDTE.CodeVariable)
        value = (element as CodeVariable).InitExpression as string;

      if (element is EnvDTE80.CodeAttributeArgument)
        value = (element as CodeAttributeArgument).Value;

      return value;
    }

    private static string getBody(EnvDTE80.CodeFunction2 function)
    {
      // The text runs from the start of the body part to the function's overall end point.
      var editPoint = function.GetStartPoint(EnvDTE.vsCMPart.vsCMPartBody).CreateEditPoint();
      return editPoint.GetText(function.EndPoint);
    }

    public static CodeClass2 GetContainingClass(this CodeAttribute2 atr)
    {
      // Attributes on a class, field or method resolve to that class. Any other parent, or a
      // containing type that is not a CodeClass2, gives null.
      var parentEle = atr.Parent as CodeElement;

      if (parentEle == null)
        return null;

      if (parentEle is CodeClass2)
        return parentEle as CodeClass2;

      if (parentEle is CodeVariable)
        return (parentEle as CodeVariable).Parent as CodeClass2;

      if (parentEle is CodeFunction)
        return (parentEle as CodeFunction).Parent as CodeClass2;

      return null;
    }

    public static object GetParent(this EnvDTE.CodeElement element)
    {
      object value = null;

      if (element is EnvDTE.CodeClass)
        value = (element as CodeClass).Parent;

      if (element is EnvDTE.CodeNamespace)
        value = (element as CodeNamespace).Parent;

      if (element is EnvDTE.CodeProperty)
        value = (element as CodeProperty).Parent;

      if (element is EnvDTE.CodeFunction)
        value = (element as CodeFunction).Parent;

      if (element is EnvDTE.CodeVariable)
        value = (element as CodeVariable).Parent;

      // This check comes last, so a FakeCodeElement that also implements one of the interfaces
      // above reports its own Parent.
      if (element is FakeCodeElement)
        value = (element as FakeCodeElement).Parent;

      return value;
    }

    public static EnvDTE.CodeElement RealElement(this EnvDTE.CodeElement element)
    {
      if (element is FakeCodeElement)
        return (element as FakeCodeElement).OriginElement;

      return element;
    }

    public static string GetName(this CodeElement element)
    {
      if (element is FakeCodeElement)
        return (element as FakeCodeElement).Name;

      if (element is EnvDTE.CodeClass)
        return (element as CodeClass).Name;

      if (element is CodeNamespace)
        return (element as CodeNamespace).Name;

      return null;
    }

    /// <summary>
    /// Collects attributes on the class's field members whose FullName equals the CLR type's
    /// FullName; properties and methods are not scanned.
    /// </summary>
    private static CodeAttribute2[] AttributedVariables(this EnvDTE80.CodeClass2 cls, Type attributeType)
    {
      var ret = new List<CodeAttribute2>();
      var fullName = attributeType.FullName;

      foreach (var member in cls.Members)
      {
        if (member is CodeVariable)
        {
          var variable = member as CodeVariable;

          foreach (CodeAttribute2 attribute in variable.Attributes)
            if (attribute.FullName == fullName)
              ret.Add(attribute);
        }
      }

      return ret.ToArray();
    }
  }
}
