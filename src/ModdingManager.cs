/*
 * Reads mod code through reflection: PrintField loads the assembly named in Start and prints a
 * static field's value, and GetSourceString reads a mod source file as text. Start must run first
 * so assemblyName is set.
 */
using UnityEngine;
using System.IO;

public class ModdingManager : MonoBehaviour {
	public bool assemblySuccessful;
    string assemblyName;

	void Start () 
    {
        assemblySuccessful = false;
        assemblyName = "AggregateModAssembly.dll";
	}
	
    public void GenerateAssembly()
    {
    }

    public void PrintField(string className, string field)
    {
        // The file name is resolved against the current working directory, and GetValue(null)
        // works only for a static field.
        System.Reflection.Assembly assembly = System.Reflection.Assembly.Load(System.Reflection.AssemblyName.GetAssemblyName(assemblyName));
        System.Type type = assembly.GetType(className);
        object result = type.GetField(field).GetValue(null);
        print(result.ToString());
    }

    public string GetSourceString()
    {
        string sourcePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\Example Studio\\Steam Marines 2\\Mods\\Tester\\";
        string sourceFile = "Tester.cs";
        string result = File.ReadAllText(sourcePath + sourceFile);
        return (result);
    }
}
