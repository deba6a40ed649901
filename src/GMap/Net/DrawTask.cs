using System;
using RaldaNo.Global.Classes;
using RaldaNo.GMap.Net.MapObjects;
using RaldaNo.GMap.Net.MapProviders;
using RaldaNo.Logger;
using RaldaNo.TDMapCore;
using System.Drawing;

namespace RaldaNo.GMap.Net
{
    /// <summary>
    /// задача для асинхронной отрисовки карты
    /// </summary>
    public class DrawTask:IEquatable<DrawTask>
    {

        /// <summary>
        /// Поставщик данных карты
        /// </summary>
        public GMapProvider Provider { get; private set; }

        /// <summary>
        /// Область, которую нужно нарисовать
        /// </summary>
        public RectLatLng MapRect { get; private set; }

        /// <summary>
        /// Размер
        /// </summary>
        public Size Size;

        /// <summary>
        /// зум
        /// </summary>
        public int Zoom { get; private set; }

        /// <summary>
        /// Смещение рендера
        /// </summary>
        public GPoint RenderOffset;

        /// <summary>
        /// Смещение компенсации
        /// </summary>
        public GPoint CompensationOffset;

        /// <summary>
        /// Объект, перемещающийся по экрану, его нужно рисовать в последнюю очередь
        /// </summary>
        public IMapObject MovingObject { get; set; }

        /// <summary>
        /// Задача будет отменена, если эта пременная установлена.
        /// </summary>
        public bool IsCancelled { get; set; }

        /// <summary>
        /// Если true, то вычисляется каждый отдельный квадрат.
        /// Вычислится схема, ранее уже вычисленные места не трогаются
        /// </summary>
        public bool UpdateSelectedOnly { get; set; }

        /// <summary>
        /// Завершение отрисовки
        /// </summary>
        public bool DrawCompleted { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="mapRect"> </param>
        /// <param name="size"> </param>
        /// <param name="zoom"> </param>
        /// <param name="renderOffset"> </param>
        /// <param name="compensationOffset"> </param>
        public DrawTask(GMapProvider provider,
                        RectLatLng mapRect,
                        Size size,
                        int zoom,
                        GPoint renderOffset,
                        GPoint compensationOffset)
        {
            Provider = provider;
            // Keeps a copy of the rectangle so that later changes to the caller's instance do not
            // alter this task or its equality.
            MapRect = mapRect.Duplicate();
            Size = size;
            Zoom = zoom;
            RenderOffset = renderOffset;
            CompensationOffset = compensationOffset;
            UpdateSelectedOnly = false;
            DrawCompleted = false;
        }

        #region - Преобразование координат -

        /// <summary>
        /// Screen to world: takes away the render offset, then adds the compensation offset, before
        /// unprojecting at this task's zoom. FromLatLngToLocal applies the exact reverse.
        /// </summary>
        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            var gpoint = new GPoint(x, y);
            gpoint.OffsetNegative(RenderOffset);
            gpoint.Offset(CompensationOffset);

            return Provider.Projection.FromPixelToLatLng(gpoint, Zoom);
        }

        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            // World to screen: projects to pixels at Zoom, then applies the offsets in the
            // opposite direction to FromLocalToLatLng, so the two round-trip apart from rounding.
            var res = Provider.Projection.FromLatLngToPixel(point, Zoom);
            res.Offset(RenderOffset);
            res.OffsetNegative(CompensationOffset);
            return res;
        }

        public MapLocation ClientToMap(Point pnt)
        {
            var loc = FromLocalToLatLng(pnt.X, pnt.Y);
            return new MapLocation(loc.Lat, loc.Lng);
        }

        public MapArea ClientToMap(Rectangle rect)
        {
            var leftTop  = FromLocalToLatLng(rect.Left, rect.Top);
            var rightBtm = FromLocalToLatLng(rect.Right, rect.Bottom);
            // MapArea takes longitude before latitude, so the values are passed in the order Lng,
            // Lat.
            return new MapArea(leftTop.Lng, leftTop.Lat, rightBtm.Lng, rightBtm.Lat);
        }

        public Point MapToClient(double latitude, double longitude)
        {
            var res = FromLatLngToLocal(new PointLatLng(latitude, longitude));
            // The cast to int truncates the pixel coordinates rather than rounding them.
            return new Point((int) res.X, (int) res.Y);
        }

        public Point MapToClient(IMapLocation loc)
        {
            var res = FromLatLngToLocal(new PointLatLng(loc.Latitude, loc.Longitude));
            return new Point((int) res.X, (int) res.Y);
        }

        public Rectangle MapToClient(MapArea rect)
        {
            var leftTop  = MapToClient(rect.LeftTop);
            var rightBtm = MapToClient(rect.RightBottom);

            // Width and height come out negative if the area's corners map the other way on
            // screen.
            return new Rectangle(leftTop.X, leftTop.Y, rightBtm.X - leftTop.X, rightBtm.Y - leftTop.Y);
        }
        #endregion

        /// <summary>
        /// Two tasks are equal when they would draw the same picture. Runtime flags such as
        /// IsCancelled, MovingObject, UpdateSelectedOnly and DrawCompleted are left out of the
        /// comparison.
        /// </summary>
        public bool Equals(DrawTask other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            return Equals(Provider, other.Provider) && Equals(MapRect, other.MapRect) && Equals(Size, other.Size) &&
                   Equals(Zoom, other.Zoom) && Equals(RenderOffset, other.RenderOffset) &&
                   Equals(CompensationOffset, other.CompensationOffset);
        }

        public override string ToString()
        {
            return $"DrawTask:{MapRect} [{Size}] {(IsCancelled ? "Cancelled" : "")}";
        }
    }
}
