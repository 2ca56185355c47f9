using System;
using UnityEngine;

/// <summary>
/// Custom attribute for validating that a variable inherits from the desired interface.
/// </summary>
public class RequireInterfaceAttribute : PropertyAttribute
{
    public Type requiredType;
    public RequireInterfaceAttribute(Type type)
    {
        // A null type throws NullReferenceException here, before the interface check runs.
        if (!type.IsInterface)
        {
            throw new Exception("Provided Type must be an Interface!");
        }
        requiredType = type;
    }
}
