/*
 * Defines the ruler window on top of WindowBase: it supplies the base size, width limits and
 * resize anchor, and applies the saved or default settings during construction. It also adds its
 * own keys and help handling. Digit keys set the background opacity and plus or minus keys resize
 * through the base class, whose own key handler still runs for arrow-key movement. Any move,
 * resize or loss of focus unchecks the help toggle. When evaluation has ended, the blocking
 * overlays are shown and the minimum width rises.
 */
using EkgViivain.Properties;
using EkgViivain.Utils;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace EkgViivain
{
   public partial class RulerWindow : WindowBase
   {
      /// <summary>
      /// The default size is 0.8 of the reference size, giving 1076 by 536.8.
      /// </summary>
      private static readonly double Scale = 0.8;

      private static readonly double OriginalWidth = 1345;
      private static readonly double OriginalHeight = 671;

      private static readonly double WidthLongSide = OriginalWidth * Scale;
      private static readonly double WidthShortSide = OriginalHeight * Scale;

      /// <summary>
      /// Anchor point, in reference-size pixels, that stays fixed on screen when a horizontal ruler
      /// is resized.
      /// </summary>
      private static readonly double ResizeRefPointX = 41;
      private static readonly double ResizeRefPointY = 118;

      private static readonly Color DefaultBackground = Colors.White;
      private static readonly double DefaultOpacity = 0.7;

      public RulerWindow(WindowSettings settings, bool isEvaluationOngoing)
      {
         this.InitializeComponent();

         this.IsEvaluationOngoing = isEvaluationOngoing;

         // These defaults fill in whatever the stored settings lack.
         var defaultSettings = new WindowSettings(new Size(WidthLongSide, WidthShortSide), DefaultOpacity);

         this.InitializeView(this.PART_View, settings, defaultSettings, DefaultBackground);

         if (!this.IsEvaluationOngoing)
         {
            this.PART_TransparencyBlocker.Visibility = Visibility.Visible;
            this.PART_EvaluationEnded.Visibility = Visibility.Visible;
         }

         this.KeyDown += this.OnKeyDown;
         this.Deactivated += this.OnDeactivated;

         this.PART_ExitButton.Click += this.OnExit;
         this.PART_OrientationButton.Click += this.OnToggleOrientation;
      }

      private bool IsEvaluationOngoing { get; }

      /// <summary>
      /// The ratio is about 0.499, and every relational resize keeps it.
      /// </summary>
      protected override double OriginalHeightToWidthRatio => WidthShortSide / WidthLongSide;

      /// <summary>
      /// Content width is clamped between these limits; the minimum rises to 800 once evaluation
      /// has ended.
      /// </summary>
      protected override double MinContentWidth => this.IsEvaluationOngoing ? 300 : 800;
      protected override double MaxContentWidth => 3000;

      protected override Size? ResizeReferenceSize => new Size(OriginalWidth, OriginalHeight);
      protected override Point? ResizeReferencePoint => new Point(ResizeRefPointX, ResizeRefPointY);

      private void OnDeactivated(object sender, EventArgs args)
      {
         this.HideHelp();
      }

      private void OnToggleOrientation(object sender, RoutedEventArgs args)
      {
         this.ToggleOrientation();
      }

      private void OnKeyDown(object sender, KeyEventArgs args)
      {
         var isCtrlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

         if (args.Key >= Key.D1 && args.Key <= Key.D9)
         {
            // Key.D1 to D9 are consecutive enum values, so D3 gives 3/10 = 0.3 opacity.
            var opacity = (args.Key - Key.D0) / 10d;

            this.SetOpacity(opacity);
         }
         else if ((args.Key == Key.OemPlus) || (args.Key == Key.Add))
         {
            // Holding Ctrl changes the width by 10 pixels per press instead of 1.
            var delta = isCtrlDown ? FastZoomDelta : ZoomDelta;

            this.ResizeRelational(delta);
         }
         else if ((args.Key == Key.OemMinus) || (args.Key == Key.Subtract))
         {
            var delta = -1 * (isCtrlDown ? FastZoomDelta : ZoomDelta);

            this.ResizeRelational(delta);
         }
      }

      protected override void OnInitialized(double width, double height)
      {
         base.OnInitialized(width, height);

         this.PART_Horizontal.Visibility = Visibility.Visible;
      }

      protected override void OnSizeChanged(double newWidth, double newHeight)
      {
         base.OnSizeChanged(newWidth, newHeight);
         
         this.HideHelp();
      }

      protected override void OnPositionChanged(double newTop, double newLeft)
      {
         base.OnPositionChanged(newTop, newLeft);

         this.HideHelp();
      }

      private void ToggleOrientation()
      {
         this.ToggleDimensions();
      }

      private void HideHelp()
      {
         this.PART_HelpButton.IsChecked = false;
      }
      
      /// <summary>
      /// Minimizes the window while the given screen rectangle is copied, then restores it to the
      /// normal state.
      /// </summary>
      private System.Drawing.Bitmap Capture(System.Drawing.Rectangle rect)
      {
         this.WindowState = WindowState.Minimized;

         var capture = new ScreenCapture();
         var bitmap = capture.Capture(rect);

         this.WindowState = WindowState.Normal;

         return bitmap;
      }
   }
}
