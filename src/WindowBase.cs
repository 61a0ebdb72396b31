/*
 * Gives a window mouse and keyboard movement and ratio-preserving resizing of one content element.
 * A subclass supplies the height-to-width ratio, the width limits and an optional resize anchor.
 * It must call InitializeView before any input arrives, because the resize paths read View. Move
 * updates the position held in TopInternal and LeftInternal and copies it to Top and Left, and the
 * Moving flag stops LocationChanged from overwriting it mid-move. SetSize clamps the width, scales
 * the height to match, and notifies subclasses through OnSizeChanged.
 */
using EkgViivain.Utils;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace EkgViivain
{
   public abstract class WindowBase : Window
   {
      /// <summary>
      /// Pixels moved per arrow-key press; Ctrl selects the fast value.
      /// </summary>
      private static readonly double MoveDelta = 1;
      private static readonly double FastMoveDelta = 10;

      protected static readonly double ZoomDelta = 1;
      protected static readonly double FastZoomDelta = 10;

      protected WindowBase()
      {
         this.Loaded += this.OnLoaded;
         this.LocationChanged += this.OnLocationChanged;

         this.KeyDown += this.OnKeyDown;

         this.MouseDown += this.OnMouseDown;
         this.MouseUp += this.OnMouseUp;
         this.MouseWheel += this.OnMouseWheel;
         this.MouseMove += this.OnMouseMove;
      }

      /// <summary>
      /// True only inside Move, so OnLocationChanged ignores the change that Move itself causes.
      /// </summary>
      private bool Moving { get; set; }

      /// <summary>
      /// Position held as doubles and accumulated by Move; it is resynced from Top and Left on load
      /// and after moves made outside Move.
      /// </summary>
      private double TopInternal { get; set; }
      private double LeftInternal { get; set; }

      protected FrameworkElement View { get; private set; }

      /// <summary>
      /// Horizontal when the width exceeds the height; a square view counts as Vertical.
      /// </summary>
      protected Orientation CurrentOrientation
      {
         get
         {
            if (!this.ViewSize.HasValue)
            {
               return Orientation.None;
            }

            var isWidthGreater = this.ViewSize.Value.Width > this.ViewSize.Value.Height;

            return isWidthGreater ? Orientation.Horizontal : Orientation.Vertical;
         }
      }

      /// <summary>
      /// Mouse position relative to the window at button press; it is null once the button is
      /// released.
      /// </summary>
      private Point? ReferencePosition { get; set; }

      public Size? ViewSize
      {
         get
         {
            if (this.View == null)
            {
               return null;
            }

            return new Size(this.View.Width, this.View.Height);
         }
      }

      /// <summary>
      /// Snapshot saved on exit; the opacity is read from the background brush, not from the
      /// window.
      /// </summary>
      public WindowSettings Settings => new WindowSettings(this.ViewSize, this.Background.Opacity);

      protected abstract double OriginalHeightToWidthRatio { get; }

      protected abstract double MinContentWidth { get; }
      protected abstract double MaxContentWidth { get; }

      protected abstract Size? ResizeReferenceSize { get; }
      protected abstract Point? ResizeReferencePoint { get; }

      protected void InitializeView(
         FrameworkElement view, WindowSettings settings, WindowSettings defaultSettings, Color background)
      {
         this.View = view;

         // Last-resort width when neither the settings nor the defaults give a size; the height
         // then follows the ratio.
         var widthInit = 800;
         var heightInit = widthInit * this.OriginalHeightToWidthRatio;

         // A stored size wins over the default size, which wins over the fixed fallback.
         var width = settings.Size?.Width ?? defaultSettings.Size?.Width ?? widthInit;
         var height = settings.Size?.Height ?? defaultSettings.Size?.Height ?? heightInit;

         var opacity = settings.Opacity ?? defaultSettings.Opacity ?? 1;

         // SetSize clamps the width, so a stored width outside the subclass limits is corrected
         // and the height is scaled with it.
         this.SetSize(width, height);
         this.SetWindowBackground(background);
         this.SetOpacity(opacity);

         // Seeds the tracked position; OnLoaded refreshes it once the window has its real
         // location.
         this.TopInternal = this.Top;
         this.LeftInternal = this.Left;

         this.OnInitialized(this.View.Width, this.View.Height);
      }

      private void OnLoaded(object sender, EventArgs args)
      {
         this.TopInternal = this.Top;
         this.LeftInternal = this.Left;
      }

      private void OnLocationChanged(object sender, EventArgs args)
      {
         if (!this.Moving)
         {
            this.TopInternal = this.Top;
            this.LeftInternal = this.Left;
         }
      }

      private void OnMouseDown(object sender, MouseButtonEventArgs args)
      {
         this.ReferencePosition = args.GetPosition(this);

         this.Cursor = Cursors.SizeAll;
         
         // Capturing the mouse keeps move events arriving while the pointer leaves the window
         // during a drag.
         this.CaptureMouse();
      }

      private void OnMouseUp(object sender, MouseButtonEventArgs args)
      {
         this.ReleaseMouseCapture();

         this.Cursor = null;

         this.ReferencePosition = null;
      }

      private void OnMouseWheel(object sender, MouseWheelEventArgs args)
      {
         var isCtrlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

         // Only the sign of the wheel delta counts: each event changes the width by 1 pixel, or by
         // 10 with Ctrl, whatever the notch size.
         var delta = (args.Delta > 0 ? 1 : -1) * (isCtrlDown ? FastZoomDelta : ZoomDelta);

         this.ResizeRelational(delta);
      }

      private void OnKeyDown(object sender, KeyEventArgs args)
      {
         var deltaX = 0d;
         var deltaY = 0d;

         var isCtrlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

         var moveDelta = isCtrlDown ? FastMoveDelta : MoveDelta;

         if (args.Key == Key.Down)
         {
            deltaY += moveDelta;
         }
         else if (args.Key == Key.Up)
         {
            deltaY -= moveDelta;
         }
         else if (args.Key == Key.Left)
         {
            deltaX -= moveDelta;
         }
         else if (args.Key == Key.Right)
         {
            deltaX += moveDelta;
         }

         // Runs for every key. A non-arrow key gives a zero move, which still raises
         // OnPositionChanged.
         this.Move(deltaX, deltaY);
      }

      private void OnMouseMove(object sender, MouseEventArgs args)
      {
         var currentPosition = args.GetPosition(this);

         // The subtraction binds before ??, so a null ReferencePosition makes the whole difference
         // null and the delta 0.
         var deltaX = currentPosition.X - this.ReferencePosition?.X ?? 0;
         var deltaY = currentPosition.Y - this.ReferencePosition?.Y ?? 0;

         var isButtonDown = (args.LeftButton == MouseButtonState.Pressed) || (args.RightButton == MouseButtonState.Pressed);

         // A Ctrl-drag resizes by the horizontal drag distance and resets the reference, so each
         // step adds only the new movement. A plain drag moves by the offset from the press point,
         // and that offset returns toward zero as the window follows the pointer.
         if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && isButtonDown)
         {
            this.ResizeRelational(deltaX);
            this.ReferencePosition = args.GetPosition(this);
         }
         else if (isButtonDown)
         {
            this.Move(deltaX, deltaY);
         }
      }

      protected void OnExit(object sender, RoutedEventArgs args)
      {
         this.Close();

         args.Handled = true;
      }

      protected void ResizeRelational(double widthDelta)
      {
         this.ResizeAbsolute(this.View.Width + widthDelta);
      }

      protected void ResizeAbsolute(double newWidth)
      {
         var width = this.View.Width;
         var height = this.View.Height;

         // The ratio is inverted for a vertical view. With a ratio of 0.5, a width of 1000 gives a
         // height of 500 when horizontal and 2000 when vertical.
         var ratio = (width > height) ? this.OriginalHeightToWidthRatio : 1 / this.OriginalHeightToWidthRatio;

         var newHeight = ratio * newWidth;

         var success = this.SetSize(newWidth, newHeight);

         // Only horizontal results are shifted. The window moves left and up by the growth in size
         // times the anchor's fraction, so the anchor stays put: growing the width by 100 with the
         // anchor at 41/1345 moves the window left by about 3.05 pixels.
         if ((newWidth > newHeight) && success)
         {
            if ((this.ResizeReferencePoint != null) && (this.ResizeReferenceSize != null))
            {
               var deltaX = -1 * (this.View.Width - width) * (this.ResizeReferencePoint.Value.X / this.ResizeReferenceSize.Value.Width);
               var deltaY = -1 * (this.View.Height - height) * (this.ResizeReferencePoint.Value.Y / this.ResizeReferenceSize.Value.Height);

               this.Move(deltaX, deltaY);
            }
         }
      }

      /// <summary>
      /// SetSize still clamps the width after the swap. With a minimum width of 800, swapping 1076
      /// by 536.8 gives 800 by about 1603.6.
      /// </summary>
      protected void ToggleDimensions()
      {
         var width = this.View.Height;
         var height = this.View.Width;

         this.SetSize(width, height);
      }

      protected void Move(double xDelta, double yDelta)
      {
         this.Moving = true;

         this.TopInternal += yDelta;
         this.LeftInternal += xDelta;

         this.Top = this.TopInternal;
         this.Left = this.LeftInternal;

         this.OnPositionChanged(this.Top, this.Left);

         this.Moving = false;
      }

      /// <summary>
      /// Returns true only if the size actually changed, counting an unset NaN size as a change; a
      /// width that is zero or negative is ignored.
      /// </summary>
      private bool SetSize(double newWidth, double newHeight)
      {
         var success = false;

         if (newWidth > 0)
         {
            var width = Math.Max(this.MinContentWidth, newWidth);
            width = Math.Min(this.MaxContentWidth, width);

            // The height is scaled by the same factor the clamp applied to the width, which keeps
            // the requested ratio.
            var ratio = width / newWidth;
            var height = newHeight * ratio;

            var oldWidth = this.View.Width;
            var oldHeight = this.View.Height;

            this.View.Width = width;
            this.View.Height = height;

            success = double.IsNaN(oldWidth) || (Math.Abs(oldWidth - width) > 0) || double.IsNaN(oldHeight) || (Math.Abs(oldHeight - height) > 0);

            if (success)
            {
               this.OnSizeChanged(width, height);
            }
         }

         return success;
      }

      protected void SetWindowBackground(Color color)
      {
         this.Background = new SolidColorBrush(color);
      }

      protected void SetOpacity(double opacity)
      {
         this.Background.Opacity = opacity;
      }

      protected virtual void OnInitialized(double width, double height)
      {
      }

      protected virtual void OnPositionChanged(double newTop, double newLeft)
      {
      }

      protected virtual void OnSizeChanged(double newWidth, double newHeight)
      {
      }
   }
}
