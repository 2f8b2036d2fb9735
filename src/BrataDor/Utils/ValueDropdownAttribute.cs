/*
 * Marks a field with a method name and a flag for an editor drawer; ValueDropdownList maps display
 * labels to values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataDor.Utils
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class ValueDropdownAttribute : PropertyAttribute 
	{
		public string methodName;
		public bool AppendNextDrawer;

		public ValueDropdownAttribute(string methodName, bool AppendNextDrawer = false)
		{
			this.methodName = methodName;
			this.AppendNextDrawer = AppendNextDrawer;
		}
	}

	public class ValueDropdownList<T> : Dictionary<string, T>
	{
	}
}
