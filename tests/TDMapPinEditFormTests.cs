/*
 * Drives TDMapPinEditForm as a user would. Each dialog is shown modally on an STA thread, and the
 * user's steps are queued onto its message loop once it is visible. One test edits a temporary pin
 * through its code, its notes, insert-address and the three buttons. The other checks that
 * clearing the pin type takes effect only for a temporary pin. The form's static UseMapPinType and
 * MapPinTypeList are shared, so each test sets what it needs before opening a form, which relies
 * on tests not running in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RaldaNo.Controls;
using RaldaNo.GMap.Net;
using RaldaNo.TDMapCore;
using Xunit;

namespace RaldaNo.Tests
{
    public class TDMapPinEditFormTests
    {
        /// <summary>
        /// Answers every position with the same address, so the text inserted into the notes is
        /// known in advance.
        /// </summary>
        private class OneAddressMap : IBaseMapControl
        {
            public MapAddress GetAddress(double latitude, double longitude, int radius)
            {
                return new MapAddress(null, false) { StreetNumber = "1", Street = "Main Street", Suburb = "Glebe" };
            }
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested controls too; Single fails the test if a name is missing or
            // duplicated.
            return (T) form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Shows the dialog, does what a user would once it is on screen, and gives back the dialog's answer
        /// </summary>
        private static DialogResult ShowAndDo(Form form, Action user)
        {
            Exception error = null;
            EventHandler onVisible = (sender, e) =>
            {
                // VisibleChanged also fires when the dialog hides, so the steps are queued only
                // when it shows.
                if (form.Visible)
                {
                    // BeginInvoke defers the steps until ShowDialog's modal loop is running, so
                    // button clicks can close the dialog.
                    form.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            user();
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                            // Hiding a modal form ends ShowDialog, so a failing step returns
                            // control and is reported by the assertion below instead of leaving
                            // the dialog open.
                            form.DialogResult = DialogResult.None;
                            form.Hide();
                        }
                    }));
                }
            };
            form.VisibleChanged += onVisible;
            var result = form.ShowDialog();
            // The same form can be shown several times, so the handler is removed to keep earlier
            // steps from running again.
            form.VisibleChanged -= onVisible;
            Assert.Null(error);
            return result;
        }

        [Fact]
        public void EditJobShowsThePinTakesItsCodeInsertsTheAddressAndAnswersEachButton()
        {
            var pin = new MapPinView(new MapPin { Code = "C1", Notes = "gate" }, true) { Latitude = -33.89701, Longitude = 151.17905 };
            var shown = new List<string>();
            var results = new List<DialogResult>();
            Sta.Run(() =>
            {
                TDMapPinEditForm.UseMapPinType = false;
                using (var form = TDMapPinEditForm.GetInstance(new OneAddressMap()))
                {
                    form.Pin = pin;
                    // EnableDeletePin makes the delete button usable for the third showing.
                    form.EnableDeletePin = true;
                    var code = Find<TextInputPanel>(form, "codeTextInputPanel");
                    results.Add(ShowAndDo(form, () =>
                    {
                        shown.Add(code.Value);
                        shown.Add(Find<TDMemoEditControl>(form, "notesMemoEdit").Value);
                        // The latitude shows with its sign, three integer digits and five
                        // decimals, as -033.89701.
                        shown.Add(Find<Label>(form, "latLabelControl").Text);
                        shown.Add(Find<Label>(form, "lonLabelControl").Text);
                        code.Value = "NEW";
                        Find<TDMemoEditControl>(form, "notesMemoEdit").Value = "back gate";
                        // Validation commits the typed code and notes before the insert-address
                        // click reads the notes.
                        form.ValidateChildren(ValidationConstraints.Enabled);
                        Find<Button>(form, "insertAddressSimpleButton").PerformClick();
                        // Insert-address appends a CRLF and the map's address, written as number
                        // and street, a comma, then suburb, after the existing notes.
                        shown.Add(Find<TDMemoEditControl>(form, "notesMemoEdit").Value);
                        Find<Button>(form, "saveSimpleButton").PerformClick();
                    }));
                    // The same form is reused: cancel answers Cancel and delete answers Abort.
                    results.Add(ShowAndDo(form, () => Find<Button>(form, "cancelSimpleButton").PerformClick()));
                    results.Add(ShowAndDo(form, () => Find<Button>(form, "deleteSimpleButton").PerformClick()));
                }
            });
            Assert.Equal(new[] { "C1", "gate", "-033.89701", "151.17905", "back gate\r\n1 Main Street, Glebe" }, shown);
            // The code and notes written on save are still on the pin after the cancel and delete
            // showings.
            Assert.Equal("NEW", pin.MapPin.Code);
            Assert.Equal("back gate\r\n1 Main Street, Glebe", pin.MapPin.Notes);
            Assert.Equal(new[] { DialogResult.OK, DialogResult.Cancel, DialogResult.Abort }, results.ToArray());
        }

        [Fact]
        public void OnlyATemporaryPinMayLoseItsType()
        {
            var depot = new MapPinType { Id = 1, Description = "Depot" };
            // Entry -1 is the empty choice and is placed first, so selecting index 0 below picks
            // it.
            TDMapPinEditForm.MapPinTypeList = new TDList<IMapPinType> { new MapPinType { Id = -1, Description = "(none)" }, depot };
            TDMapPinEditForm.UseMapPinType = true;
            var temporary = new MapPinView(new MapPin { Code = "T", MapPinType = depot, RefMapPinType = 1 }, true);
            var permanent = new MapPinView(new MapPin { Code = "P", MapPinType = depot, RefMapPinType = 1 }, false);
            var seen = new List<object>();
            Sta.Run(() =>
            {
                foreach (var pin in new[] { temporary, permanent })
                {
                    using (var form = TDMapPinEditForm.GetInstance())
                    {
                        form.Pin = pin;
                        var lookUp = Find<TDLookUpEdit>(form, "mapPinTypeTDLookUpEdit");
                        var temporaryBox = Find<TDCheckBoxControl>(form, "temporaryCheckEdit");
                        ShowAndDo(form, () =>
                        {
                            seen.Add(lookUp.EditValue);
                            lookUp.Controls.OfType<ComboBox>().Single().SelectedIndex = 0;
                            seen.Add(lookUp.EditValue);
                            // True only when the temporary box is both ticked and disabled.
                            seen.Add(temporaryBox.Checked && !temporaryBox.Enabled);
                            // Cancel closes the dialog, yet the test still expects the temporary
                            // pin's type to be cleared afterwards.
                            form.DialogResult = DialogResult.Cancel;
                        });
                    }
                }
            });
            // For the temporary pin, type 1 becomes -1 and the box is ticked and locked; for the
            // permanent pin, the selection stays at 1 and the box is not both.
            Assert.Equal(new object[] { 1, -1, true, 1, 1, false }, seen);
            // Clearing the type also clears RefMapPinType, while the permanent pin keeps the very
            // same depot instance.
            Assert.Null(temporary.MapPin.MapPinType);
            Assert.Null(temporary.MapPin.RefMapPinType);
            Assert.Same(depot, permanent.MapPin.MapPinType);
        }
    }
}
