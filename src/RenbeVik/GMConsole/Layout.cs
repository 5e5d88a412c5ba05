/*
 * Disposable wrappers around Unity IMGUI layout calls: each constructor or factory opens a
 * GUILayout group or changes a GUI state, and Dispose closes the group or puts the old state back.
 * They are meant for using blocks inside OnGUI, so every Begin call is paired with its End in
 * reverse order, even when the body throws. Each wrapper keeps a _disposed flag, so a second
 * Dispose does nothing and cannot close a group twice. Color and enabled state are saved per
 * instance, which lets nested wrappers restore in turn.
 */
namespace RenbeVik.GMConsole
{
    using System;
    using UnityEngine;

    public class Layout
    {
        /// <summary>
        /// Closes a scroll view opened by one of the ScrollView factories. The scroll position
        /// comes back through the ref argument, so the caller must keep it in a field that survives
        /// between OnGUI calls.
        /// </summary>
        public class Scroll : IDisposable
        {
            bool _disposed;

            /// <summary>
            /// Private, so a Scroll can only come from a factory that has already begun the scroll
            /// view, and every Dispose has a matching Begin.
            /// </summary>
            Scroll()
            {
            }

            public static Scroll ScrollView(ref Vector2 scrollPosition)
            {
                var scroll = new Scroll();
                // BeginScrollView returns the position after this frame's input, and writing it
                // back to the ref is what makes scrolling persist: dragging 40 pixels down turns
                // (0,0) into (0,40) for the next frame.
                scrollPosition = GUILayout.BeginScrollView(scrollPosition);
                return scroll;
            }

            public static Scroll ScrollView(ref Vector2 scrollPosition, GUIStyle style)
            {
                var scroll = new Scroll();
                scrollPosition = GUILayout.BeginScrollView(scrollPosition, style);
                return scroll;
            }

            public static Scroll ScrollView(ref Vector2 scrollPosition, params GUILayoutOption[] options)
            {
                var scroll = new Scroll();
                scrollPosition = GUILayout.BeginScrollView(scrollPosition, options);
                return scroll;
            }

            public static Scroll ScrollView(
                ref Vector2 scrollPosition,
                bool alwaysShowHorizontal,
                bool alwaysShowVertical,
                params GUILayoutOption[] options
            )
            {
                var scroll = new Scroll();
                scrollPosition = GUILayout.BeginScrollView(
                    scrollPosition,
                    alwaysShowHorizontal,
                    alwaysShowVertical,
                    options);
                return scroll;
            }

            public static Scroll ScrollView(
                ref Vector2 scrollPosition,
                bool alwaysShowHorizontal,
                bool alwaysShowVertical,
                GUIStyle horizontalScrollbar,
                GUIStyle verticalScrollbar,
                params GUILayoutOption[] options
            )
            {
                var scroll = new Scroll();
                scrollPosition = GUILayout.BeginScrollView(
                    scrollPosition,
                    alwaysShowHorizontal,
                    alwaysShowVertical,
                    horizontalScrollbar,
                    verticalScrollbar,
                    options);
                return scroll;
            }

            public static Scroll ScrollView(
                ref Vector2 scrollPosition,
                bool alwaysShowHorizontal,
                bool alwaysShowVertical,
                GUIStyle horizontalScrollbar,
                GUIStyle verticalScrollbar,
                GUIStyle background,
                params GUILayoutOption[] options
            )
            {
                var scroll = new Scroll();
                scrollPosition = GUILayout.BeginScrollView(
                    scrollPosition,
                    alwaysShowHorizontal,
                    alwaysShowVertical,
                    horizontalScrollbar,
                    verticalScrollbar,
                    background,
                    options);
                return scroll;
            }

            public void Dispose()
            {
                // Without this guard, an extra EndScrollView would close a group that belongs to
                // the caller's enclosing layout.
                if (_disposed)
                {
                    return;
                }

                GUILayout.EndScrollView();

                _disposed = true;
            }
        }

        public class SetColor : IDisposable
        {
            bool _disposed;
            readonly Color _color;

            public SetColor(Color color)
            {
                // Reads the current GUI.color before changing it, so nested blocks unwind in
                // order: starting from white, a red block and then a green block inside it restore
                // red and then white.
                _color = GUI.color;
                GUI.color = color;
            }

            public void Dispose()
            {
                if (_disposed)
                {
                    return;
                }

                GUI.color = _color;
                _disposed = true;
            }
        }

        public class GUIEnabled : IDisposable
        {
            bool _disposed;
            readonly bool _enabled;

            public GUIEnabled(bool enabled)
            {
                // Same save-and-restore pattern as SetColor: controls drawn inside the block take
                // the given enabled state, and the earlier state returns on Dispose.
                _enabled = GUI.enabled;
                GUI.enabled = enabled;
            }

            public void Dispose()
            {
                if (_disposed)
                {
                    return;
                }

                GUI.enabled = _enabled;
                _disposed = true;
            }
        }

        public class Horizontal : IDisposable
        {
            bool _disposed = false;

            public Horizontal()
            {
                GUILayout.BeginHorizontal();
            }

            public Horizontal(params GUILayoutOption[] options)
            {
                GUILayout.BeginHorizontal(options);
            }

            public Horizontal(GUIStyle style, params GUILayoutOption[] options)
            {
                GUILayout.BeginHorizontal(style, options);
            }

            public void Dispose()
            {
                if (_disposed)
                {
                    return;
                }

                GUILayout.EndHorizontal();
                _disposed = true;
            }
        }

        public class AlignToCenter : IDisposable
        {
            bool _disposed = false;

            /// <summary>
            /// FlexibleSpace before and after the content splits the leftover space equally, which
            /// centers the content along the axis of the enclosing Horizontal or Vertical group.
            /// </summary>
            public AlignToCenter()
            {
                GUILayout.FlexibleSpace();
            }

            public void Dispose()
            {
                if (_disposed)
                {
                    return;
                }

                GUILayout.FlexibleSpace();
                _disposed = true;
            }
        }

        public class Vertical : IDisposable
        {
            bool _disposed = false;

            public Vertical()
            {
                GUILayout.BeginVertical();
            }

            public Vertical(params GUILayoutOption[] options)
            {
                GUILayout.BeginVertical(options);
            }

            public Vertical(GUIStyle style, params GUILayoutOption[] options)
            {
                GUILayout.BeginVertical(style, options);
            }

            public void Dispose()
            {
                if (_disposed)
                {
                    return;
                }

                GUILayout.EndVertical();
                _disposed = true;
            }
        }

        public class Area : IDisposable
        {
            bool _disposed = false;

            /// <summary>
            /// BeginArea places a layout region at a fixed screen rectangle. Controls inside use
            /// coordinates relative to that rectangle until Dispose calls EndArea.
            /// </summary>
            public Area(Rect rect)
            {
                GUILayout.BeginArea(rect);
            }

            public void Dispose()
            {
                if (_disposed)
                {
                    return;
                }

                GUILayout.EndArea();
                _disposed = true;
            }
        }
    }
}
