/*
 * Describes one scenario script command as a name, a fixed ordered list of attribute names with a
 * parallel array of string values, and a free text payload. The static string arrays form the
 * command table: element 0 is the command name and the rest are the attribute names it accepts,
 * and FindAttributeNames copies that tail when a Command is built by name. Values are read and
 * written by attribute name through the nested Attributes struct, which matches names by linear
 * search over its two parallel arrays. A command compares equal to a string when its name matches,
 * and the text payload is swapped for a translation when the string table knows it as a key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Scenario.Defines;

namespace Scenario
{
	/// <summary>
	/// Attribute values and data can change after construction, while the name and which attributes
	/// exist are set only by the constructors.
	/// </summary>
	public class Command
	{
		// 명령어 이름
		private string _name;

		// 속성 목록
		private Attributes _attributes;
		
		// cs파일에 기재되는 텍스트(출력 캐릭터 대사나 선택지에 적히는 텍스트등)
		private string _data;

		// 명령어 리스트
		private static string[] _none = { "None" };
		/// <summary>
		/// Each table row holds the command name at index 0, then the attribute names in the order
		/// the values array will use; e.g. Dialog accepts name, connect, align, sound and
		/// soundPosition, in that order.
		/// </summary>
		private static string[] _dialog = { "Dialog", Scenario.Defines.Atr.Name, Scenario.Defines.Atr.Connect, Scenario.Defines.Atr.Align, Scenario.Defines.Atr.Sound, Scenario.Defines.Atr.SoundPosition };
		private static string[] _dialogWindow = { "DialogWindow", Scenario.Defines.Atr.Name, Scenario.Defines.Atr.Active };
		private static string[] _background = { "Background", Scenario.Defines.Atr.Resource, Scenario.Defines.Atr.Position, Scenario.Defines.Atr.Rotation, Scenario.Defines.Atr.Scale, Scenario.Defines.Atr.Size, Scenario.Defines.Atr.Color, Scenario.Defines.Atr.Time };
		private static string[] _loadImage = { "LoadImage", Scenario.Defines.Atr.Resource, Scenario.Defines.Atr.Name, Scenario.Defines.Atr.Layer,  Scenario.Defines.Atr.Position, Scenario.Defines.Atr.Rotation, Scenario.Defines.Atr.Scale, Scenario.Defines.Atr.Size, Scenario.Defines.Atr.Color, Scenario.Defines.Atr.Time };
		private static string[] _unloadImage = { "UnloadImage", Scenario.Defines.Atr.Name, Scenario.Defines.Atr.Time};
		private static string[] _sound = { "Sound", Scenario.Defines.Atr.Type, Scenario.Defines.Atr.Resource, Scenario.Defines.Atr.SoundPosition };
		private static string[] _offSound = { "OffSound", Scenario.Defines.Atr.Type, Scenario.Defines.Atr.Name };
		private static string[] _createParticle = { "CreateParticle", Scenario.Defines.Atr.Resource, Scenario.Defines.Atr.Name, Scenario.Defines.Atr.Position, Scenario.Defines.Atr.Rotation, Scenario.Defines.Atr.Scale, Scenario.Defines.Atr.Time };
		private static string[] _deleteParticle = { "DeleteParticle", Scenario.Defines.Atr.Name, Scenario.Defines.Atr.Immediate };
		private static string[] _effect = { "Effect", Scenario.Defines.Atr.Name, Scenario.Defines.Atr.Time, Scenario.Defines.Atr.Effect, Scenario.Defines.Atr.Value, Scenario.Defines.Atr.EaseType, Scenario.Defines.Atr.LoopType };
		private static string[] _deleteEffect = { "DeleteEffect", Scenario.Defines.Atr.Name};
		private static string[] _sceneTransition = { "SceneTransition", Scenario.Defines.Atr.Name, Scenario.Defines.Atr.InOut, Scenario.Defines.Atr.Time };
		private static string[] _stop = { "Stop", Scenario.Defines.Atr.Time, Scenario.Defines.Atr.ContinueFlow };
		private static string[] _camera = { "Camera", Scenario.Defines.Atr.Type, Scenario.Defines.Atr.Time, Scenario.Defines.Atr.Effect, Scenario.Defines.Atr.Value };
		private static string[] _animation = { "Animation", Scenario.Defines.Atr.Name, Scenario.Defines.Atr.Animation };
		private static string[] _select = { "Select", Scenario.Defines.Atr.Resource, Scenario.Defines.Atr.Button };
		private static string[] _variable = { "Variable", Scenario.Defines.Atr.Name, Scenario.Defines.Atr.Type, Scenario.Defines.Atr.Value };
		private static string[] _if = { "If", Scenario.Defines.Atr.Value1, Scenario.Defines.Atr.Value2, Scenario.Defines.Atr.Type, Scenario.Defines.Atr.Operator };
		private static string[] _elseIf = { "ElseIf", Scenario.Defines.Atr.Value1, Scenario.Defines.Atr.Value2, Scenario.Defines.Atr.Type, Scenario.Defines.Atr.Operator };
		private static string[] _else = { "Else" };
		private static string[] _endIf = { "EndIf" };
		private static string[] _loop = { "Loop", Scenario.Defines.Atr.Count };
		private static string[] _loopBreak = { "LoopBreak" };
		private static string[] _loopEnd = { "LoopEnd" };
		private static string[] _calculate = { "Calculate", Scenario.Defines.Atr.Value1, Scenario.Defines.Atr.Value2, Scenario.Defines.Atr.Type, Scenario.Defines.Atr.Operator, Scenario.Defines.Atr.Result };
		private static string[] _flowControl = { "FlowControl", Scenario.Defines.Atr.Scene, Scenario.Defines.Atr.File, Scenario.Defines.Atr.Insert, Scenario.Defines.Atr.Destination };
		private static string[] _destination = { "Destination", Scenario.Defines.Atr.Name };
		private static string[] _macro = { "Macro", Scenario.Defines.Atr.Name, Scenario.Defines.Atr.Param1, Scenario.Defines.Atr.Param2, Scenario.Defines.Atr.Param3, Scenario.Defines.Atr.Param4 };
		private static string[] _function = { "Function", Scenario.Defines.Atr.Name, Scenario.Defines.Atr.Param };
		/// <summary>
		/// FindAttributeNames searches only this list, so a row declared above has no effect until
		/// it is also listed here; rows are checked in order and the first name match wins.
		/// </summary>
		private static List<string[]> _commands = new List<string[]>
		{
			_none, _animation, _background, _calculate, _camera, _createParticle, _deleteEffect, _deleteParticle, _destination, _dialog, _dialogWindow, _effect,
			_flowControl, _function, _if, _elseIf, _else, _endIf, _loop, _loopBreak, _loopEnd, _loadImage, _macro, _offSound, _sceneTransition, _select, 
			_sound, _stop, _unloadImage, _variable,
		};

		/// <summary>
		/// Reading an attribute the command does not have gives null; writing one logs an error and
		/// stores nothing, both through Attributes.
		/// </summary>
		public string this[string atr]
		{
			get { return GetAttribute(atr); }
			set { SetAttribute(atr, value); }
		}

		// 명령어 이름
		public string name { get { return _name; } }

		// 명령어 속성
		public Attributes attributes { get { return _attributes; } }

		// cs파일에 기재되는 텍스트
		public string data
		{ 
			get { return _data; }
			set { _data = value; }
		}

		// 기재된 텍스트의 표시될 순수 텍스트(StringTableManager에 key를 기재하여 변환된번역텍스트)
		public string convertData
		{
			get
			{
				// Treats data as a possible string-table key: if the table contains it, the
				// current language's text is returned, otherwise data itself, so plain
				// untranslated text passes through unchanged.
				return StringTableManager.inst.ContainsKey(data) ? StringTableManager.inst.GetCurrentLanguageString(data) : data;
			}
		}

		// 명령어 속성 개수
		public int count { get { return _attributes.count; } }

		// 생성자
		public Command(string name)
		{
			// 기본 입력
			_name = name;
			// The name must be one of the table's command names, because the next line sizes the
			// values array from the length of the array found here.
			_attributes.attributes = FindAttributeNames(_name);
			// Values start as nulls, one per attribute and in the same order, so every attribute
			// reads as null until it is set.
			_attributes.values = new string[count];
			// Runs only after both arrays exist, because SetAttribute needs them to find the scale
			// slot.
			InitAttribute();
		}
		public Command(string command, string[] attribute, string[] values)
		{
			// 복사 생성
			_name = command;
			_attributes.attributes = attribute;
			// The attribute-name array is shared with the source, while the values array is
			// cloned, so later value edits on either command do not reach the other.
			_attributes.values = (string[])values.Clone();
			InitAttribute();
		}
		/// <summary>
		/// 일부 명령어에서 초기화해주어야하는 파라미터 초기화
		/// </summary>
		private void InitAttribute()
		{
			// Background, LoadImage and CreateParticle start with scale "1, 1" instead of null; no
			// other command gets a default here.
			if (Background == name || LoadImage == name || CreateParticle == name)
			{
				SetAttribute(Scenario.Defines.Atr.Scale, "1, 1");
			}
		}
		// 속성 목록 얻기
		public static string[] FindAttributeNames(string commandName)
		{
			for (int i = 0; i < _commands.Count; ++i)
			{
				// 찾았다면
				if (_commands[i][0].CompareTo(commandName) == 0)
				{
					// Returns a fresh array without the leading command name, so callers may keep
					// or edit it; e.g. "Stop" gives { "time", "continueFlow" }.
					string[] attributes = new string[_commands[i].Length - 1];
					System.Array.Copy(_commands[i], 1, attributes, 0, attributes.Length);
					return attributes;
				}
			}
			// An unknown name, including null, matches no row and gives null.
			return null;
		}

		// 명령어 속성 얻기
		public string GetAttribute(string name)
		{
			return _attributes[name];
		}

		// 명령어 속성 설정
		public void SetAttribute(string name, string value)
		{
			_attributes[name] = value;
		}

		// 명령어 복제
		public Command Clone()
		{
			// Builds the copy through the copying constructor, so it gets its own values array
			// with the source's current values.
			return new Command(name, _attributes.attributes, _attributes.values);
		}

		// ==, != 오버로딩
		public static bool operator ==(Command c1, string c2)
		{
			// A null command equals only a null string; casting to object keeps this check from
			// calling this operator again.
			if ((object)c1 == null)
				return c2 == null;
			return c1.Compare(c2);
		}
		public static bool operator !=(Command c1, string c2) { return !(c1 == c2); }
		/// <summary>
		/// The string-first forms swap the operands and reuse the Command-first operator, so both
		/// orders give the same answer.
		/// </summary>
		public static bool operator ==(string c1, Command c2) { return c2 == c1; }
		public static bool operator !=(string c1, Command c2) { return !(c2 == c1); }

		// 비교
		public bool Compare(string value)
		{
			// Ordinal, case-sensitive match on the name alone; attributes and data are ignored, so
			// cmd == Cmd.Dialog tests only which kind of command it is.
			return _name == value;
		}
		public bool Compare(Command value)
		{
			// A null command never matches.
			if ((object)value == null)
				return false;
			return Compare(value.name);
		}

		// equals, hashCode 예외처리
		public override bool Equals(System.Object obj)
		{
			// Equals and GetHashCode keep reference identity, so hashed collections treat two
			// commands with the same name as different, even though == against a name string
			// matches both.
			return base.Equals(obj);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		// ToString
		public override string ToString()
		{
			return _name;
		}

		// 속성
		public static string None { get { return _none[0]; } }
		/// <summary>
		/// Each name property returns element 0 of its table row, so the table is the single place
		/// a command's spelling is defined.
		/// </summary>
		public static string Dialog { get { return _dialog[0]; } }
		public static string DialogWindow { get { return _dialogWindow[0]; } }
		public static string Background { get { return _background[0]; } }
		public static string LoadImage { get { return _loadImage[0]; } }
		public static string UnloadImage { get { return _unloadImage[0]; } }
		public static string Sound { get { return _sound[0]; } }
		public static string OffSound { get { return _offSound[0]; } }
		public static string CreateParticle { get { return _createParticle[0]; } }
		public static string DeleteParticle { get { return _deleteParticle[0]; } }
		public static string Effect { get { return _effect[0]; } }
		public static string DeleteEffect { get { return _deleteEffect[0]; } }
		public static string SceneTransition { get { return _sceneTransition[0]; } }
		public static string Stop { get { return _stop[0]; } }
		public static string Camera { get { return _camera[0]; } }
		public static string Animation { get { return _animation[0]; } }
		public static string Select { get { return _select[0]; } }
		public static string Variable { get { return _variable[0]; } }
		public static string If { get { return _if[0]; } }
		public static string ElseIf { get { return _elseIf[0]; } }
		public static string Else { get { return _else[0]; } }
		public static string EndIf { get { return _endIf[0]; } }
		public static string Loop { get { return _loop[0]; } }
		public static string LoopBreak { get { return _loopBreak[0]; } }
		public static string LoopEnd { get { return _loopEnd[0]; } }
		public static string Calculate { get { return _calculate[0]; } }
		public static string FlowControl { get { return _flowControl[0]; } }
		public static string Destination { get { return _destination[0]; } }
		public static string Macro { get { return _macro[0]; } }
		public static string Function { get { return _function[0]; } }

		/// <summary>
		/// Being a struct, it is copied when returned by Command.attributes, but the copy shares
		/// both arrays, so Set on that copy still changes the command's values.
		/// </summary>
		public struct Attributes
		{
			/// <summary>
			/// attributes and values are parallel: values[i] holds the value of attributes[i], so
			/// both must have the same length and keep the same order.
			/// </summary>
			public string[] attributes;
			public string[] values;

			// attributes 문자열 list
			public const string ACTIVE = "active";
			/// <summary>
			/// These strings are the exact keys matched in attributes; matching is case-sensitive,
			/// so "continueFlow" and "continueflow" are different names.
			/// </summary>
			public const string ALIGN = "align";
			public const string ANIMATION = "animation";
			public const string BUTTON = "button";
			public const string COLOR = "color";
			public const string CONNECT = "connect";
			public const string CONTINUE_FLOW = "continueFlow";
			public const string COUNT = "count";
			public const string DESTINATION = "destination";
			public const string EASE_TYPE = "easeType";
			public const string EFFECT = "effect";
			public const string FALSE = "false";
			public const string FILE = "file";
			public const string IMMEDIATE = "immediate";
			public const string IN_OUT = "inOut";
			public const string INSERT = "insert";
			public const string LAYER = "layer";
			public const string LOOP_TYPE = "loopType";
			public const string NAME = "name";
			public const string OPERATOR = "op";
			public const string PARAM = "param";
			public const string PARAM1 = "param1";
			public const string PARAM2 = "param2";
			public const string PARAM3 = "param3";
			public const string PARAM4 = "param4";
			public const string POSITION = "position";
			public const string RESOURCE = "resource";
			public const string RESULT = "result";
			public const string RETURN = "return";
			public const string ROTATION = "rotation";
			public const string SCALE = "scale";
			public const string SCENE = "scene";
			public const string SIZE = "size";
			public const string SOUND = "sound";
			public const string SOUND_POSITION = "soundPosition";
			public const string SPEED = "speed";
			public const string STATE = "state";
			public const string TIME = "time";
			public const string TRUE = "true";
			public const string TYPE = "type";
			public const string VALUE = "value";
			public const string VALUE1 = "value1";
			public const string VALUE2 = "value2";
			public const string WAIT = "wait";

			// 속성
			public string this[string atr]
			{
				get { return Get(atr); }
				set { Set(atr, value); }
			}
			public int count
			{
				// Requires attributes to be assigned; a default Attributes has null arrays.
				get { return attributes.Length; }
			}

			// 속성값 구하기
			public string Get(string name)
			{
				// Linear search by name; the first matching position wins, and an absent name,
				// such as scale on a Dialog, gives null.
				for (int i = 0; i < attributes.Length; ++i)
				{
					if (string.Compare(attributes[i], name) == 0)
					{
						return values[i];
					}
				}
				return null;
			}

			// 속성값 설정
			public void Set(string name, string value)
			{
				for (int i = 0; i < attributes.Length; ++i)
				{
					if (string.Compare(attributes[i], name) == 0)
					{
						values[i] = value;
						return;
					}
				}

				// An absent name is only logged; the value is dropped and no attribute is added,
				// since the arrays never grow.
				Debug.LogErrorFormat("유효하지 않은 속성입니다. Attribute[{0}], Value[{1}]", name, value);
			}

			// ==, !=
			public static bool operator ==(Attributes a1, Attributes a2)
			{
				if ((object)a1 == null || (object)a2 == null)
					return false;
				// Equality means the same attribute names in the same order with equal values; see
				// Compare.
				return a1.Compare(a2);
			}
			public static bool operator !=(Attributes a1, Attributes a2) { return !(a1 == a2); }
			public bool Compare(Attributes cmp)
			{
				// Different counts fail at once; then each position must hold the same name and
				// the same value, e.g. { time, continueFlow } with values { "1", null } equals
				// only another set holding "1" and null there, and reordered names compare
				// unequal.
				if (count != cmp.count)
					return false;
				for (int i = 0; i < count; ++i)
				{
					if (attributes[i] == cmp.attributes[i])
					{
						if (values[i] != cmp.values[i])
							return false;
					}
					else
					{
						return false;
					}
				}
				return true;
			}

			// equals, hashCode 예외처리
			public override bool Equals(System.Object obj)
			{
				// Unlike ==, this uses the default value-type equality.
				return base.Equals(obj);
			}
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			// ToString
			public override string ToString()
			{
				// Returns the default type name, not the attribute names or values.
				return base.ToString();
			}
		}
	}
}
