/*
 * Gathers the scenario system's shared string constants: the scenario folder prefix and editor
 * version, read-only views of Command's command and attribute names, reserved variable names, and
 * layer names. Cmd and Atr add no strings of their own: each Cmd getter reads element 0 of a row
 * in Command's table, and each Atr getter returns a Command.Attributes constant, which Command's
 * table is in turn built from. Renaming a command or attribute therefore means editing Command,
 * and these views follow without change.
 */
using UnityEngine;

namespace Scenario.Defines
{
	/// <summary>
	/// Both values are compile-time constants, so any code using them holds a copy of the string
	/// taken when that code is compiled.
	/// </summary>
	public class Meta
    {
        /// <summary>
        /// Ends with a slash, so a scenario file name can be appended directly.
        /// </summary>
        public const string SCENARIO_PATH = "Scenario/";
		public const string EDITOR_VERSION = "1.0";
	}

	// 명령어
	public static class Cmd
	{
		/// <summary>
		/// Each getter forwards to the matching Command property, so these are properties rather
		/// than constants and cannot be used where C# needs a compile-time value, such as a switch
		/// case label.
		/// </summary>
		public static string None { get { return Scenario.Command.None; } }
		public static string Dialog	{ get { return Scenario.Command.Dialog; } }
		public static string DialogWindow { get { return Scenario.Command.DialogWindow; } }
		public static string Background { get { return Scenario.Command.Background; } }
		public static string LoadImage { get { return Scenario.Command.LoadImage; } }
		public static string UnloadImage { get { return Scenario.Command.UnloadImage; } }
		public static string Sound { get { return Scenario.Command.Sound; } }
		public static string OffSound { get { return Scenario.Command.OffSound; } }
		public static string CreateParticle { get { return Scenario.Command.CreateParticle; } }
		public static string DeleteParticle { get { return Scenario.Command.DeleteParticle; } }
		public static string Effect { get { return Scenario.Command.Effect; } }
		public static string DeleteEffect { get { return Scenario.Command.DeleteEffect; } }
		public static string SceneTransition { get { return Scenario.Command.SceneTransition; } }
		public static string Stop { get { return Scenario.Command.Stop; } }
		public static string Camera { get { return Scenario.Command.Camera; } }
		public static string Animation { get { return Scenario.Command.Animation; } }
		public static string Select { get { return Scenario.Command.Select; } }
		public static string Variable { get { return Scenario.Command.Variable; } }
		public static string If { get { return Scenario.Command.If; } }
		public static string ElseIf { get { return Scenario.Command.ElseIf; } }
		public static string Else { get { return Scenario.Command.Else; } }
		public static string EndIf { get { return Scenario.Command.EndIf; } }
		public static string Loop { get { return Scenario.Command.Loop; } }
		public static string LoopBreak { get { return Scenario.Command.LoopBreak; } }
		public static string LoopEnd { get { return Scenario.Command.LoopEnd; } }
		public static string Calculate { get { return Scenario.Command.Calculate; } }
		public static string FlowControl { get { return Scenario.Command.FlowControl; } }
		public static string Destination { get { return Scenario.Command.Destination; } }
		public static string Macro { get { return Scenario.Command.Macro; } }
		public static string Function { get { return Scenario.Command.Function; } }
	}

	// 속성
	public static class Atr
	{
		/// <summary>
		/// Each getter returns the matching Attributes constant; Command's static table calls these
		/// getters while it initialises, which works in any order because they read only constants.
		/// </summary>
		public static string Active { get { return Scenario.Command.Attributes.ACTIVE; } }
		public static string Align { get { return Scenario.Command.Attributes.ALIGN; } }
		public static string Animation { get { return Scenario.Command.Attributes.ANIMATION; } }
		public static string Button { get { return Scenario.Command.Attributes.BUTTON; } }
		public static string Color { get { return Scenario.Command.Attributes.COLOR; } }
		public static string Connect { get { return Scenario.Command.Attributes.CONNECT; } }
		public static string ContinueFlow { get { return Scenario.Command.Attributes.CONTINUE_FLOW; } }
		public static string Count { get { return Scenario.Command.Attributes.COUNT; } }
		public static string Destination { get { return Scenario.Command.Attributes.DESTINATION; } }
		public static string EaseType { get { return Scenario.Command.Attributes.EASE_TYPE; } }
		public static string Effect { get { return Scenario.Command.Attributes.EFFECT; } }
		public static string False { get { return Scenario.Command.Attributes.FALSE; } }
		public static string File { get { return Scenario.Command.Attributes.FILE; } }
		public static string Immediate { get { return Scenario.Command.Attributes.IMMEDIATE; } }
		public static string InOut { get { return Scenario.Command.Attributes.IN_OUT; } }
		public static string Insert { get { return Scenario.Command.Attributes.INSERT; } }
		public static string Layer { get { return Scenario.Command.Attributes.LAYER; } }
		public static string LoopType { get { return Scenario.Command.Attributes.LOOP_TYPE; } }
		public static string Name { get { return Scenario.Command.Attributes.NAME; } }
		public static string Operator { get { return Scenario.Command.Attributes.OPERATOR; } }
		public static string Param { get { return Scenario.Command.Attributes.PARAM; } }
		public static string Param1 { get { return Scenario.Command.Attributes.PARAM1; } }
		public static string Param2 { get { return Scenario.Command.Attributes.PARAM2; } }
		public static string Param3 { get { return Scenario.Command.Attributes.PARAM3; } }
		public static string Param4 { get { return Scenario.Command.Attributes.PARAM4; } }
		public static string Position { get { return Scenario.Command.Attributes.POSITION; } }
		public static string Resource { get { return Scenario.Command.Attributes.RESOURCE; } }
		public static string Result { get { return Scenario.Command.Attributes.RESULT; } }
		public static string Return { get { return Scenario.Command.Attributes.RETURN; } }
		public static string Rotation { get { return Scenario.Command.Attributes.ROTATION; } }
		public static string Scale { get { return Scenario.Command.Attributes.SCALE; } }
		public static string Scene { get { return Scenario.Command.Attributes.SCENE; } }
		public static string Size { get { return Scenario.Command.Attributes.SIZE; } }
		public static string Sound { get { return Scenario.Command.Attributes.SOUND; } }
		public static string SoundPosition { get { return Scenario.Command.Attributes.SOUND_POSITION; } }
		public static string Speed { get { return Scenario.Command.Attributes.SPEED; } }
		public static string State { get { return Scenario.Command.Attributes.STATE; } }
		public static string Time { get { return Scenario.Command.Attributes.TIME; } }
		public static string True { get { return Scenario.Command.Attributes.TRUE; } }
		public static string Type { get { return Scenario.Command.Attributes.TYPE; } }
		public static string Value { get { return Scenario.Command.Attributes.VALUE; } }
		public static string Value1 { get { return Scenario.Command.Attributes.VALUE1; } }
		public static string Value2 { get { return Scenario.Command.Attributes.VALUE2; } }
		public static string Wait { get { return Scenario.Command.Attributes.WAIT; } }
	}

	// VM에서 사용하는 시스템 변수 이름
	public sealed class SystemVarNames
	{
		/// <summary>
		/// Variable names held as constants; each is written with a "System." prefix, and any
		/// script or code that refers to one must use that exact spelling.
		/// </summary>
		public const string SYSTEM_RETURN = "System.return";
		public const string SYSTEM_PARAM1 = "System.param1";
		public const string SYSTEM_PARAM2 = "System.param2";
		public const string SYSTEM_PARAM3 = "System.param3";
	}

	/// <summary>
	/// Layer names as constants; the field name and the stored string differ for OverlayImage.
	/// </summary>
	public sealed class LayerNames
	{
		public const string Background = "Background";
		public const string OverlayBackground = "OverlayBackground";
		public const string Image = "Image";
		/// <summary>
		/// The stored value is "Image1", not "OverlayImage", so code matching layers by string must
		/// use "Image1".
		/// </summary>
		public const string OverlayImage = "Image1";
		public const string Effect = "Effect";
		public const string UI = "UI";
		public const string OverlayEffect = "OverlayEffect";
		public static string[] types
		{
			// Builds a new seven-element array on each read, listing the layers in declaration
			// order, so callers may edit the result without affecting any other caller.
			get { return new string[] { Background, OverlayBackground, Image, OverlayImage, Effect, LayerNames.UI, OverlayEffect }; }
		}
	}
}
