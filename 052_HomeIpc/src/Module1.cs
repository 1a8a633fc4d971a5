/*
 * Converts native strings passed from unmanaged callers and drives DccComms: one entry point loads
 * the comms assembly and hooks assembly resolution, another registers and installs a MayaDccComms
 * implementation under an ID, and the last raises the exit event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

using DccComms;
using HomeIpc;
class Module1
{
	internal unsafe static void Managed_RegisterMayaDccComms(sbyte* _dccId)
	{
		// The ID arrives as a null-terminated ANSI string.
		string value = Marshal.PtrToStringAnsi((IntPtr)(void*)_dccId);
		DccComms.DccComms.RegisterWellKnownService(value);
		DccComms.DccComms.SetImpl(new MayaDccComms());
		DccComms.DccComms.Get(value);
	}

	internal unsafe static void Managed_SetupCommsLoadPath(char* _path)
	{
		// Unlike the ID, the path is read as a UTF-16 string.
		IntPtr ptr = (IntPtr)(void*)_path;
		DccCommsLibraryResolver.m_dccCommsAsm = Assembly.LoadFrom(Marshal.PtrToStringUni(ptr));
		AppDomain.CurrentDomain.AssemblyResolve += DccCommsLibraryResolver.ResolveHandler;
	}

	internal static void Managed_OnExit()
	{
		DccComms.DccComms.Instance.RaiseDccExit();
	}
}
