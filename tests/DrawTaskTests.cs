/*
 * Checks DrawTask's conversions between client pixels and map coordinates, and its equality rules.
 * Every task uses one Mercator provider, an 800×600 view at zoom 12, and fixed render and
 * compensation offsets.
 */
using System.Drawing;
using RaldaNo.GMap.Net;
using RaldaNo.GMap.Net.MapProviders;
using Xunit;

namespace RaldaNo.Tests
{
    public class DrawTaskTests
    {
        private static readonly GMapProvider m_Provider = new MercatorMapProvider();

        private static DrawTask NewTask(RectLatLng rect)
        {
            return new DrawTask(m_Provider, rect, new Size(800, 600), 12, new GPoint(-120, 35), new GPoint(964000, 629000));
        }

        [Fact]
        public void ScreenPointsAndAreasRoundTripThroughTheMap()
        {
            var task = NewTask(new RectLatLng(-33.8, 151.1, 0.2, 0.1));
            var location = task.ClientToMap(new Point(317, 244));
            Assert.InRange(location.Latitude, -33.9, -33.7);
            Assert.InRange(location.Longitude, 151.0, 151.2);
            // Both MapToClient overloads must land on the original pixel, so a round trip loses no
            // whole pixel.
            Assert.Equal(new Point(317, 244), task.MapToClient(location));
            Assert.Equal(new Point(317, 244), task.MapToClient(location.Latitude, location.Longitude));

            var rect = new Rectangle(10, 20, 300, 200);
            var area = task.ClientToMap(rect);
            // Top-left has the larger latitude and the smaller longitude, because screen y grows
            // southward.
            Assert.True(area.LeftTop.Latitude > area.RightBottom.Latitude);
            Assert.True(area.LeftTop.Longitude < area.RightBottom.Longitude);
            Assert.Equal(rect, task.MapToClient(area));
        }

        [Fact]
        public void EqualityIgnoresRuntimeFlagsAndCallerChanges()
        {
            var rect = new RectLatLng(-33.8, 151.1, 0.2, 0.1);
            var task = NewTask(rect);
            var other = NewTask(new RectLatLng(-33.8, 151.1, 0.2, 0.1));
            // These three runtime flags differ, yet equality still holds, so they take no part in
            // Equals.
            other.IsCancelled = true;
            other.UpdateSelectedOnly = true;
            other.DrawCompleted = true;
            Assert.True(task.Equals(other));

            // Editing the caller's rect afterwards must not reach the task's MapRect, so task
            // still equals other, while a task built from the edited rect does not.
            rect.Lat = 10;
            Assert.Equal(-33.8, task.MapRect.Lat);
            Assert.True(task.Equals(other));
            Assert.False(task.Equals(NewTask(rect)));
            // Changing only the zoom from 12 to 13 is enough to break equality.
            Assert.False(task.Equals(new DrawTask(m_Provider, task.MapRect, task.Size, 13, task.RenderOffset, task.CompensationOffset)));
        }
    }
}
