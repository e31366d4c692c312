/*
 * Applies one configured value to a field, property or method of a component on each target
 * GameObject, resolved by name through reflection. Play picks the setter for reflTargetType, finds
 * the target object on each GameObject and hands it startArgTarget and argTarget. Each setter
 * either writes the value at once or, when tween and canTween are set, registers a uTween callback
 * that writes PolyTypeObject.Lerp between start and end over tweenDuration with easeCurveType.
 * Every write goes through a Safe* wrapper that logs reflection errors instead of throwing.
 */
using System;
using System.Reflection;
using UnityEngine;


[System.Serializable]
public class SequenceElement
{
	public bool waitDelay = false;
	public bool waitDuration = false;

	public float delay = 0f;

    public float duration = 0f;

    /// <summary>
    /// Backing field for isPlaying, which Sequence.Play sets around this element's run.
    /// </summary>
    private bool _isPlaying;


    public string name = "NewElement";
    public bool enabled = true;

    public GameObject[] goTargets;
    public ReflectionTargetType reflTargetType = ReflectionTargetType.None;
    public string componentTarget;
    public string reflTarget;
    public PolyTypeObject argTarget;
    public bool useCurrentValue;
    public PolyTypeObject startArgTarget;
    public bool useCurrentStartValue;
    public bool tween = false;
    public float tweenDuration = 1f;
    public bool canTween = true;
    public uTween.EasingCurvesType easeCurveType = uTween.EasingCurvesType.EaseInOutCubic;
    public bool foldOut = false;

    public SequenceElement() : this("NewElement") {}

    public SequenceElement(string n)
    {
        name = n;
        // Starts with one empty slot, which Play reports as "Target not found" until it is
        // assigned.
        goTargets = new GameObject[1];
        argTarget = new PolyTypeObject();
        startArgTarget = new PolyTypeObject();
    }

    public bool isPlaying { get { return _isPlaying; } set { _isPlaying = value; } }

    public void Play()
	{
		// Each setter takes the target object, member name, start value and end value.
		Func<UnityEngine.Object, string, PolyTypeObject, PolyTypeObject, bool> settingFunction = null;
		
		if (String.IsNullOrEmpty(componentTarget)) { Debug.LogWarning("Component target is empty"); return; }

        if (argTarget == null) { Debug.LogWarning("Argument target is null"); return; }

		switch(reflTargetType)
		{
		case ReflectionTargetType.Property:
			settingFunction = SetPropertyValue;
			break;
		case ReflectionTargetType.Field:
			settingFunction = SetFieldValue;
			break;
		case ReflectionTargetType.Method:
			settingFunction = SetMethodValue;
			break;
		case ReflectionTargetType.None:
			return;
		}

		if (settingFunction != null)
		{
			foreach (GameObject go in goTargets)
			{
                UnityEngine.Object targetObject = null;

                // The name "GameObject" targets the GameObject itself. Any other name is looked up
                // with GetComponent(string), and a null slot yields no target.
                if (componentTarget == typeof(GameObject).Name)
                {
                    targetObject = go;
                }
                else
                {
                    targetObject = go != null ? go.GetComponent( componentTarget ) : null;
                }

                // Target found
                if (targetObject != null)
                {
                    settingFunction( targetObject, reflTarget, startArgTarget, argTarget );
                }
                else
                {
                    Debug.LogError("Target not found : "+componentTarget);
                }
			}
		}
	}

    private void SafeSetPropertyValue(PropertyInfo propInfo, UnityEngine.Object obj, object value)
    {
        // Argument and null-reference failures are logged with their message. Any other exception,
        // such as one thrown inside the setter, is logged as unknown, and nothing is rethrown.
        string errorInfo = "Set property " + propInfo.Name + " on " + obj + " error";
        try
        {
            propInfo.SetValue(obj, value, null);
        }
        catch (ArgumentException e)
        {
            Debug.LogError(errorInfo + "\nArgumentException : " + e.Message);
        }
        catch (NullReferenceException e)
        {
            Debug.LogError(errorInfo + "\nNullReferenceException : " + e.Message);
        }
        catch
        {
            Debug.LogError(errorInfo + "\nUnknown exception");
        }
    }

    private bool SetPropertyValue(UnityEngine.Object obj, string propertyName, PolyTypeObject startArg, PolyTypeObject arg)
	{
        // The member is found by the reflTarget name among the public members of the object's
        // runtime type. If none is found, nothing is written, yet true is still returned.
        PropertyInfo propInfo = obj.GetType().GetProperty( reflTarget );
		if (propInfo != null && arg != null)
		{
			object value = arg.value;

            if (canTween && tween)
            {
                // Both current-value reads happen once, when Play runs, and the lambda captures
                // them. Example: a float going from 0 to 10 with t = 0.25 is written as 2.5.
                // valueType comes from arg even when the end value was read from the property.
                value = useCurrentValue ? propInfo.GetValue(obj, null) : value;
                object startValue = useCurrentStartValue ? propInfo.GetValue(obj, null) : startArg.value;
                PolyTypeObject.PolyType valueType = arg.current;

                // A fresh GameObject is made per call and handed to uTween along with the
                // callback.
                GameObject animObj = new GameObject();
                uTween.AddTween(animObj, true, tweenDuration, (t) =>
                    {
                        SafeSetPropertyValue(propInfo, obj, PolyTypeObject.Lerp(startValue, value, t, valueType));
                    }, easeCurveType);
            }
            else
            {
                SafeSetPropertyValue( propInfo, obj, value );
            }
		}
		return true;
	}

    /// <summary>
    /// Same logging rules as SafeSetPropertyValue, applied to fields.
    /// </summary>
    private void SafeSetFieldValue(FieldInfo fieldInfo, UnityEngine.Object obj, object value)
    {
        string errorInfo = "Set field " + fieldInfo.Name + " on " + obj + " error";
        try
        {
            fieldInfo.SetValue(obj, value);
        }
        catch (ArgumentException e)
        {
            Debug.LogError(errorInfo + "\nArgumentException : " + e.Message);
        }
        catch (NullReferenceException e)
        {
            Debug.LogError(errorInfo + "\nNullReferenceException : " + e.Message);
        }
        catch
        {
            Debug.LogError(errorInfo + "\nUnknown exception");
        }
    }
	
    private bool SetFieldValue(UnityEngine.Object obj, string fieldName, PolyTypeObject startArg, PolyTypeObject arg)
	{
        FieldInfo fieldInfo = obj.GetType().GetField( reflTarget );
		if (fieldInfo != null && arg != null)
		{
			object value = arg.value;
			PolyTypeObject.PolyType valueType = arg.current;

            // Unlike the property setter, the field tween always starts from startArg and ends at
            // arg; the useCurrent flags are not consulted.
            if (canTween && tween)
            {
                object startValue = startArg.value;

                GameObject animObj = new GameObject();
                uTween.AddTween(animObj, true, tweenDuration, (t) =>
                {
                    SafeSetFieldValue(fieldInfo, obj, PolyTypeObject.Lerp(startValue, value, t, valueType));
                }, easeCurveType);
            }
            else
            {
                SafeSetFieldValue(fieldInfo, obj, value);
            }
		}
		return true;
	}

    private void SafeSetMethodInvoke(MethodInfo methodInfo, UnityEngine.Object obj, object value)
    {
        string errorInfo = "Invoke method " + methodInfo.Name + " on " + obj + " error";
        try
        {
            // A null value invokes with no arguments, as the parameterless lookup in
            // SetMethodValue expects.
            methodInfo.Invoke(obj, value != null ? new object[] { value } : null);
        }
        catch (ArgumentException e)
        {
            Debug.LogError(errorInfo + "\nArgumentException : " + e.Message);
        }
        catch (NullReferenceException e)
        {
            Debug.LogError(errorInfo + "\nNullReferenceException : " + e.Message);
        }
        catch
        {
            Debug.LogError(errorInfo + "\nUnknown exception");
        }
    }
	
    private bool SetMethodValue(UnityEngine.Object obj, string propertyName, PolyTypeObject startArg, PolyTypeObject arg)
	{
        // The overload is picked by arg's type. It takes no parameters when arg.type is null (no
        // value, or a null Unity object), and otherwise one parameter of exactly that type. arg is
        // non-null here because Play returns early when argTarget is null.
        Type argType = arg.type;
		MethodInfo methodInfo = obj.GetType().GetMethod( reflTarget, argType == null ? new Type[]{} : new Type[] { argType } );
		if (methodInfo != null && arg != null)
		{
			object value = arg.value;
			PolyTypeObject.PolyType valueType = arg.current;

            // Tweening invokes the method once per tween callback with the interpolated value,
            // starting from startArg.
            if (canTween && tween)
            {
                object startValue = startArg.value;

                GameObject animObj = new GameObject();
                uTween.AddTween(animObj, true, tweenDuration, (t) =>
                {
                    SafeSetMethodInvoke(methodInfo, obj, PolyTypeObject.Lerp(startValue, value, t, valueType));
                }, easeCurveType);
            }
            else
            {
                SafeSetMethodInvoke(methodInfo, obj, value);
            }
		}
		return true;
	}

}
