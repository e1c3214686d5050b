/*
 * Lets the mouse drive a WPF 3D scene: the wheel moves the camera along its look direction,
 * left-drag slides the camera along X, and right-drag spins the World model around an axis lying
 * in the screen plane. Each button-down handler sets a flag and records the start point, and the
 * move handler uses only the change since the last event, then stores the new point. Rotations
 * pile up as children of the Transform3DGroup created in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;

namespace NewTest
{
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : Window
    {
        private Point mLastPos;
        private bool isLeftButtonDown = false;
        private bool isRightButtonDown = false;

        public MainWindow()
        {
            InitializeComponent();
            // The group must exist before any right-drag, because the move handler casts
            // World.Transform to it and appends to it.
            World.Transform = new Transform3DGroup();
        }

        private Point GetCenteredMousePosition()
        {
            Point pos = Mouse.GetPosition(viewport);
            // Moves the origin to the viewport centre and flips Y so that up is positive; in a
            // 200x100 viewport, pixel (150,20) becomes (50,30).
            return new Point(pos.X - viewport.ActualWidth / 2, viewport.ActualHeight / 2 - pos.Y);
        }

        private void Grid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            Vector3D look = camera.LookDirection;
            // Each step is the unit look direction scaled by Delta/10, so one 120-unit notch moves
            // 12 units and a negative delta moves back.
            double length = Math.Sqrt(Math.Pow(look.X, 2) + Math.Pow(look.Y, 2) + Math.Pow(look.Z, 2));
            double stepX = look.X / length * e.Delta / 10;
            double stepY = look.Y / length * e.Delta / 10;
            double stepZ = look.Z / length * e.Delta / 10;
            camera.Position = new Point3D(camera.Position.X + stepX, camera.Position.Y + stepY, camera.Position.Z + stepZ);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isLeftButtonDown = true;
            mLastPos = GetCenteredMousePosition();
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isLeftButtonDown = false;
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (isLeftButtonDown)
            {
                Point actualPos = GetCenteredMousePosition();
                double dx = actualPos.X - mLastPos.X;
                camera.Position = new Point3D(camera.Position.X + dx, camera.Position.Y, camera.Position.Z);
                mLastPos = actualPos;
            }
            else if (isRightButtonDown)
            {
                Point actualPos = GetCenteredMousePosition();
                double dx = actualPos.X - mLastPos.X;
                double dy = actualPos.Y - mLastPos.Y;

                double angle = 0;
                if (dx != 0 && dy != 0)
                {
                    // Asin gives the first-quadrant reference angle, and the sign checks map it
                    // into the drag direction in [0, 2π); dx=-3, dy=4 gives asin(0.8)≈0.927, then
                    // π-0.927≈2.214.
                    angle = Math.Asin(Math.Abs(dy) / Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dy, 2)));
                    if (dx < 0 && dy > 0)
                        angle = Math.PI - angle;
                    else if (dx < 0 && dy < 0)
                        angle += Math.PI;
                    else if (dx > 0 && dy < 0)
                        angle = 2 * Math.PI - angle;
                }
                else if (dx == 0 && dy != 0)
                {
                    angle = Math.Sign(dy) > 0 ? Math.PI / 2 : Math.PI * 3 / 2;
                }
                else if (dx != 0 && dy == 0)
                {
                    angle = Math.Sign(dx) > 0 ? 0 : Math.PI;
                }

                // Adding π/2 makes the axis perpendicular to the drag, within the XY plane.
                double axisAngle = angle + Math.PI / 2;
                Vector3D axis = new Vector3D(Math.Cos(axisAngle) * 4, Math.Sin(axisAngle) * 4, 0);
                // Each unit of drag turns the model by 0.01 radian, converted to degrees for the
                // Quaternion constructor, so a 100-unit drag gives about 57.3°.
                double rotation = 0.01 * Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dy, 2));

                Transform3DGroup group = World.Transform as Transform3DGroup;
                QuaternionRotation3D quaternion = new QuaternionRotation3D(new Quaternion(axis, rotation * 180 / Math.PI));
                // Every move event appends one transform, so the group grows for as long as the
                // right button is dragged.
                group.Children.Add(new RotateTransform3D(quaternion));

                mLastPos = actualPos;
            }
        }

        private void Grid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            isRightButtonDown = true;
            mLastPos = GetCenteredMousePosition();
        }

        private void Grid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            isRightButtonDown = false;
        }
    }
}
