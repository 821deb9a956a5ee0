/*
 * Abstract holder for a step parameter's value and its minimum and maximum, all typed as object.
 * Each property is virtual, and the base class only stores values without checking range.
 */
using ScriptEngine;

namespace ScriptEngine
{
   public abstract class StepParameterType
   {
       private object _value;
       private object _minValue;
       private object _maxValue;
       public virtual object Value
       {
           get { return _value;}
           set { _value = value;}
       }
       public virtual object MinimumValue
       {
           get { return _minValue;}
           set { _minValue = value;}
       }
       public virtual object MaximumValue
       {
           get { return _maxValue;}
           set { _maxValue = value;}
       }
   }
}
