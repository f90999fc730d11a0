/*
 * Runs one player command on the built scene and returns what it prints. Time passes only with
 * "wait" and "back" (one frame); when a frame leaves the scene destroyed (ProjectRoot.ResetGame),
 * the scene is built again in the same data folder, as Unity would reload it.
 *   tap <Type>[#n].<Method> [args]  calls a public method on the n-th (from 1) active component
 *                                   of that type; args are converted to the parameter types, and
 *                                   a single string parameter takes the rest of the line
 *   type <Type>[#n].<Field> <text>  types into that InputField and calls the handler wired to it
 *   wait <seconds>                  runs that much game time
 *   back                            presses the back key for one frame
 *   screen                          lists each active panel with its visible texts and buttons
 *   quit                            returns null
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using QUARENEX.Views;
using UnityEngine;
using UnityEngine.UI;

namespace QUARENEX.Host
{
    /// <summary>
    /// Turns one text line into an action on the live scene and a printed result, all by reflection
    /// over the components that Scene.AllObjects yields. Execute splits off the verb and passes the
    /// rest to one of three helpers. Tap and TypeText resolve their "Type#n.Member" target through
    /// Find. Wait advances EngineLoop frame by frame and calls Scene.Build again whenever
    /// Scene.Root has gone null. Screen reads the same object walk back out as text grouped by
    /// panel. Any exception, after unwrapping reflection's wrappers, comes back as an "error:" line
    /// rather than escaping, so the caller's read loop keeps going.
    /// </summary>
    public static class Commands
    {
        /// The handler each input field calls when its text changes, by "OwnerType.Field".
        private static readonly Dictionary<string, string> InputHandlers = new Dictionary<string, string>
        {
            { "CreatePlayerPanelView.PlayerNameText", "OnInputFieldUpdated" },
            { "ProfilePanelView.EditPlayerNameText", "OnEditPlayerNameTextChanged" },
        };

        /// <summary>
        /// Returns null only for "quit" and an empty string for commands that print nothing, a
        /// blank line included. Otherwise it returns the text to show. Program uses null to stop
        /// and the empty string to skip printing.
        /// </summary>
        public static string Execute(string line)
        {
            // Trimming first lets a line of spaces reach the "" case and keeps leading spaces from
            // making an empty verb. For example, "  tap X.Y 3 " gives verb "tap" and rest "X.Y 3";
            // a bare "wait" gives an empty rest, which float.Parse rejects.
            line = line.Trim();
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            try
            {
                switch (verb)
                {
                    case "":
                        return string.Empty;
                    case "tap":
                        return Tap(rest);
                    case "type":
                        return TypeText(rest);
                    case "wait":
                        // Invariant culture makes "0.5" read as half a second whatever the
                        // machine's locale. A missing or malformed number throws and returns as an
                        // error line.
                        Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                        return string.Empty;
                    case "back":
                        Input.PressKey(KeyCode.Escape);
                        // Waiting exactly one FrameTime runs exactly one step, because Wait
                        // computes Ceiling(1 - 1e-4) = 1.
                        Wait(EngineLoop.FrameTime);
                        return string.Empty;
                    case "screen":
                        return Screen();
                    case "quit":
                        return null;
                    default:
                        return "unknown command: " + verb;
                }
            }
            catch (Exception e)
            {
                // Invoke wraps whatever the invoked method throws in TargetInvocationException, so
                // the loop unwraps to the innermost exception. The printed type and message are
                // then the game's own, such as "error: NullReferenceException: ...".
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                return "error: " + e.GetType().Name + ": " + e.Message;
            }
        }

        private static void Wait(float seconds)
        {
            // The small tolerance keeps float rounding from adding a frame when seconds is a whole
            // number of frames. With a frame time of 0.02, wait 0.5 gives 25 steps, wait 0.03
            // gives Ceiling(1.4999) = 2, and zero or negative seconds gives none.
            int steps = (int)Math.Ceiling(seconds / EngineLoop.FrameTime - 1e-4);
            for (int i = 0; i < steps; i++)
            {
                EngineLoop.Step();
                // A step can destroy the scene. Rebuilding inside the loop, with the same folder
                // and cheat flag, lets the remaining frames run on the fresh scene instead of on
                // nothing.
                if (Scene.Root == null)
                {
                    Scene.Build(Scene.DataDir, Scene.EnableCheat);
                }
            }
        }

        private static string Tap(string rest)
        {
            int space = rest.IndexOf(' ');
            string target = space < 0 ? rest : rest.Substring(0, space);
            string args = space < 0 ? string.Empty : rest.Substring(space + 1).Trim();
            var component = Find(target, out string methodName);
            // Every public instance overload with that name is collected, inherited ones included,
            // so that one can be picked by how many words were given.
            var methods = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .Where(m => m.Name == methodName).ToList();
            if (methods.Count == 0)
            {
                throw new MissingMethodException(component.GetType().Name + " has no public method " + methodName);
            }
            // Splitting is on single spaces with empty entries dropped, and quotes have no
            // meaning. A multi-word argument survives only through the single-string rule below.
            string[] words = args.Length == 0 ? new string[0] : args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The first overload whose parameters can take the word count wins; otherwise a
            // one-string overload is taken if any words were given. For example, "tap X.SetName
            // Big Chef" against SetName(string) fails Fits with 2 words for 1 parameter, so it
            // takes the second choice.
            var method = methods.FirstOrDefault(m => Fits(m, words.Length))
                ?? methods.FirstOrDefault(m => IsSingleString(m) && words.Length > 0)
                ?? throw new ArgumentException(methodName + " takes other arguments");
            // A chosen one-string method always receives the whole argument text, inner spaces
            // kept, even when only one word was given.
            if (IsSingleString(method))
            {
                words = new[] { args };
            }
            var parameters = method.GetParameters();
            // Trailing parameters without a word take their declared default, which Fits has
            // already required to exist.
            var values = parameters.Select((p, i) => i < words.Length ? ConvertArg(words[i], p.ParameterType) : p.DefaultValue).ToArray();
            var result = method.Invoke(component, values);
            // Void methods print nothing. Other results are formatted invariantly, and a null
            // result prints as an empty string.
            return method.ReturnType == typeof(void) ? string.Empty : Convert.ToString(result, CultureInfo.InvariantCulture);
        }

        private static bool Fits(MethodInfo method, int count)
        {
            var parameters = method.GetParameters();
            // True when the words can fill the leading parameters and every remaining parameter is
            // optional. For example, M(int a, int b = 2) fits 1 or 2 words but not 0 or 3.
            return count <= parameters.Length && parameters.Skip(count).All(p => p.IsOptional);
        }

        private static bool IsSingleString(MethodInfo method)
        {
            var parameters = method.GetParameters();
            return parameters.Length == 1 && parameters[0].ParameterType == typeof(string);
        }

        private static string TypeText(string rest)
        {
            int space = rest.IndexOf(' ');
            string target = space < 0 ? rest : rest.Substring(0, space);
            // The text is everything after the first space, untrimmed inside, so it may hold
            // spaces. A target given alone clears the field.
            string text = space < 0 ? string.Empty : rest.Substring(space + 1);
            var component = Find(target, out string fieldName);
            // The field must be public and currently hold an InputField. A missing field, a null
            // value or another type all lead to MissingFieldException.
            var field = component.GetType().GetField(fieldName);
            if (!(field?.GetValue(component) is InputField inputField))
            {
                throw new MissingFieldException(component.GetType().Name + " has no InputField " + fieldName);
            }
            inputField.text = text;
            if (InputHandlers.TryGetValue(component.GetType().Name + "." + fieldName, out var handler))
            {
                component.GetType().GetMethod(handler).Invoke(component, null);
            }
            return string.Empty;
        }

        /// "Type#n.Member": the n-th active component whose type (or a base type) has that name.
        private static Component Find(string target, out string member)
        {
            // The member is taken after the last dot. The type part is compared with simple type
            // names, so a namespace-qualified "A.B.C" looks for a type named "A.B" and finds none.
            int dot = target.LastIndexOf('.');
            if (dot < 0)
            {
                throw new FormatException("expected <Type>[#n].<Member>");
            }
            member = target.Substring(dot + 1);
            string typeName = target.Substring(0, dot);
            int index = 1;
            // "#n" is 1-based: "HUDView#2" selects the second match. Anything after '#' that is
            // not an integer throws FormatException.
            int hash = typeName.IndexOf('#');
            if (hash >= 0)
            {
                index = int.Parse(typeName.Substring(hash + 1), CultureInfo.InvariantCulture);
                typeName = typeName.Substring(0, hash);
            }
            // Matches are counted in AllObjects' depth-first order and each object's component
            // order, skipping objects inactive anywhere up their hierarchy. IsNamed also matches
            // base types, so "BasePanelView#3" counts every active panel.
            var found = Scene.AllObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<Component>())
                .Where(c => IsNamed(c.GetType(), typeName)).ToList();
            // An index of 0 or past the end throws, and the message reports how many matching
            // components were active.
            if (index < 1 || index > found.Count)
            {
                throw new ArgumentException("no active " + typeName + " #" + index + " (" + found.Count + " active)");
            }
            return found[index - 1];
        }

        private static bool IsNamed(System.Type type, string name)
        {
            // Walks from the runtime type up through every base type to object, comparing simple
            // names.
            for (; type != null; type = type.BaseType)
            {
                if (type.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        private static object ConvertArg(string word, System.Type type)
        {
            // Enum names match case-insensitively, so "easy" parses as Easy.
            if (type.IsEnum)
            {
                return Enum.Parse(type, word, true);
            }
            // ChangeType with invariant culture handles IConvertible targets such as "1.5" to
            // float or "true" to bool; other parameter types throw.
            return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }

        /// Each active panel (rows are part of their panel) with the visible texts under it that
        /// belong to no nested panel; a text under a fully transparent CanvasGroup is not visible.
        private static string Screen()
        {
            var sb = new StringBuilder();
            // Each active object contributes at most the one BaseUIView that GetComponent returns,
            // and element views are dropped by IsPanel.
            foreach (var panel in Scene.AllObjects().Where(go => go.activeInHierarchy)
                .Select(go => go.GetComponent<BaseUIView>()).Where(IsPanel))
            {
                sb.AppendLine("[" + panel.GetType().Name + "]");
                // Only active Text components are returned, the panel's own included.
                foreach (var text in panel.GetComponentsInChildren<Text>())
                {
                    // Owner keeps each text under its nearest enclosing panel, so a nested panel's
                    // texts print once under that panel, not again under its parent. Newlines are
                    // escaped to keep one entry per output line.
                    if (!string.IsNullOrEmpty(text.text) && Owner(text.transform) == panel && Visible(text.transform))
                    {
                        sb.AppendLine("  " + text.name + ": " + text.text.Replace("\n", "\\n"));
                    }
                }
                // Buttons are listed by object name, filtered by the same ownership and visibility
                // rules as texts.
                var buttons = panel.GetComponentsInChildren<Button>()
                    .Where(b => Owner(b.transform) == panel && Visible(b.transform)).Select(b => b.name).ToList();
                if (buttons.Count > 0)
                {
                    sb.AppendLine("  buttons: " + string.Join(", ", buttons));
                }
            }
            // TrimEnd drops the final newline; with no active panel the result is empty, so
            // nothing is printed.
            return sb.ToString().TrimEnd();
        }

        private static bool IsPanel(BaseUIView view)
        {
            // Element views such as list rows never count as panels, so their texts are credited
            // to the panel holding the list.
            return view != null && !(view is BaseElementView);
        }

        private static BaseUIView Owner(Transform t)
        {
            // The search starts at t itself, so a text on the panel's own object belongs to that
            // panel.
            for (; t != null; t = t.parent)
            {
                var view = t.GetComponent<BaseUIView>();
                if (IsPanel(view))
                {
                    return view;
                }
            }
            return null;
        }

        private static bool Visible(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                // Any ancestor CanvasGroup at alpha zero or below hides the subtree; any higher
                // alpha, however small, counts as visible.
                if (group != null && group.alpha <= 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
