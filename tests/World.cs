using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty world and reads what the scripts and the plug-in print.
public abstract class World : IDisposable
{
	private readonly TextWriter console = Console.Out;
	protected readonly StringWriter output = new StringWriter();

	protected World()
	{
		Host.Reset();
		typeof(Market.Store).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Console.SetOut(output);
	}

	public void Dispose() => Console.SetOut(console);

	protected bool Said(string text) => output.ToString().Contains(text);

	protected static void Frames(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 60); i++) Host.Frame(1 / 60f);
	}

	protected static void Touch(string collider, TouchPhase phase, float dx = 0)
	{
		Vector3 p = GameObject.Find(collider).transform.position;
		Input.touches = new[] { new Touch { position = new Vector2(p.x + dx, p.y), phase = phase } };
		Host.Frame(1 / 60f);
	}

	// A touch begins, then ends, on the collider; then the button's animation runs out.
	protected static void Tap(string collider)
	{
		Touch(collider, TouchPhase.Began);
		Touch(collider, TouchPhase.Ended);
		Frames(0.5f);
	}

	protected static void Escape()
	{
		Input.SetKeyDown(KeyCode.Escape);
		Host.Frame(1 / 60f);
	}

	protected static T Get<T>(object target, string field) => (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
