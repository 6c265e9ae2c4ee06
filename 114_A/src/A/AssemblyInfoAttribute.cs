/*
 * Declares an attribute whose constructor takes one string and stores nothing.
 */
using System;

namespace A {
	  
    public class AssemblyInfoAttribute : Attribute {	
	public AssemblyInfoAttribute(String str) {	
    	}
    }
}
