using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the program (example/) as `dotnet run --project example` does, each run in its own load context so that no static
// state of one run reaches the next. A run takes typed commands and, between them, actions a test does inside that run;
// it returns what the program printed. Runs of one Game share the saved data folder, as starts of one device do.
public class Game
{
	public string Data = Directory.CreateTempSubdirectory().FullName;
	public string ParseData = Path.Combine(AppContext.BaseDirectory, "parse");
	AssemblyLoadContext context;

	class Context : AssemblyLoadContext
	{
		public Context() : base(true)
		{
		}

		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return name.Name == "Example" || name.Name == "Game" || name.Name == "Stubs" ? LoadFromAssemblyPath(path) : null;
		}
	}

	class Steps : TextReader
	{
		public Queue<object> steps = new Queue<object>();

		public override string ReadLine()
		{
			while (steps.Count > 0 && steps.Peek() is Action)
				((Action)steps.Dequeue())();
			return steps.Count > 0 ? (string)steps.Dequeue() : null;
		}
	}

	// Each step is a command line (several with '\n') or an Action run before the next command.
	public string Run(params object[] steps)
	{
		Steps input = new Steps();
		foreach (object step in steps)
		{
			foreach (object line in step is string ? ((string)step).Split('\n') : new[] { step })
				input.steps.Enqueue(line);
		}
		StringWriter output = new StringWriter();
		TextWriter stdout = Console.Out;
		TextReader stdin = Console.In;
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Data);
		Environment.SetEnvironmentVariable("PARSE_DATA", ParseData);
		context = new Context();
		Console.SetOut(output);
		Console.SetIn(input);
		try
		{
			context.LoadFromAssemblyName(new AssemblyName("Example")).EntryPoint.Invoke(null, null);
		}
		finally
		{
			Console.SetOut(stdout);
			Console.SetIn(stdin);
		}
		return output.ToString();
	}

	// A type of the running program, by its full name.
	public Type Type(string name)
	{
		return context.Assemblies.Select(a => a.GetType(name)).First(t => t != null);
	}

	// A field or property of an object, or of a type for a static one.
	public object Get(object target, string member)
	{
		Type type = target as Type ?? target.GetType();
		object owner = target is Type ? null : target;
		const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
		FieldInfo field = type.GetField(member, all);
		return field != null ? field.GetValue(owner) : type.GetProperty(member, all).GetValue(owner);
	}

	public object Call(object target, string method, params object[] args)
	{
		Type type = target as Type ?? target.GetType();
		return type.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static, args.Select(a => a.GetType()).ToArray()).Invoke(target is Type ? null : target, args);
	}

	// A saved value of the running program's SingletonManager.
	public object Saved(string member)
	{
		return Get(Get(Type("SingletonManager"), "Instance"), member);
	}

	// Billing answers as a paid store would: only tests do this.
	public void Billing(string eventName, int response, string sku)
	{
		Call(Get(Type("AndroidInAppPurchaseManager"), "instance"), "dispatch", eventName, Activator.CreateInstance(Type("BillingResult"), response, sku));
	}

	// Saved data as a previous start left it.
	public Game Save(string key, int value)
	{
		File.AppendAllText(Path.Combine(Data, "PlayerPrefs.txt"), key + "\tint\t" + value + "\n");
		return this;
	}

	public static int Count(string text, string part)
	{
		return text.Split(part).Length - 1;
	}

	// The output split at each `screen`, which begins with the kept AudioManager, after the one the start shows:
	// [0] is what came before the first typed `screen`.
	public static string[] Screens(string output)
	{
		return output.Split("\nAudioManager\n").Skip(1).ToArray();
	}
}
