/*
 * Attribute whose constructor takes a string and keeps nothing from it.
 */
using System;


namespace A 
{
	public  class AssemblyInfoAttribute : System.Attribute
	{
		public AssemblyInfoAttribute(string str)
		{
		}
	}
}
