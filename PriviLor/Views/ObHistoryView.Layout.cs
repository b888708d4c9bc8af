using Xamarin.Forms;
using PriviLor.Converters;

namespace PriviLor.Views
{
    public partial class ObHistoryView : ContentPage, ICommonView
    {
        /// <summary>
        /// Root layout; the details button is added before the grid, so it sits above it.
        /// </summary>
        StackLayout stackLayout;

        Button detailsButton;

        /// <summary>
        /// Two columns by eleven auto rows; the last row spans both columns.
        /// </summary>
        Grid grid;

        // Build the page layout
        private void InitializeComponent()
        {
            stackLayout = new StackLayout();
            detailsButton = new Button();
            grid = new Grid();

            // Set the xaml's color dynamically
            this.SetDynamicResource(BackgroundColorProperty, "EXPECT_GREY");

            this.Title = "Ob History";

            // Set the xaml's color dynamically
            stackLayout.SetDynamicResource(BackgroundColorProperty, "WHITE_COLOUR");

            // Set the xaml's text dynamically
            detailsButton.Text = "More Details";

            // Call the tapped event when clicked
            detailsButton.Clicked += DetailsClicked;

            // Set the xaml's visibility dynamically
            detailsButton.IsVisible = (bool)new VisibilityConverter().ConvertFrom("False");

            // Add the details button to the stacklayout
            stackLayout.Children.Add(detailsButton);

            grid.Padding = new Thickness(10);

            // Set the Grid visibility to invisible
            grid.IsVisible = (bool)new VisibilityConverter().ConvertFrom("False");

            // The converter used by the yes/no bindings
            grid.Resources = new ResourceDictionary();
            grid.Resources.Add("intToYesNoConv", new IntToYesNoOutcomeConverter());

            // Add the first columns and rows to the grid
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            // Stackview of the texts
            StackLayout spontMiscarriages = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="spont miscarriages"
                    },

                    new Label()
                }
            };
            // Set the textboxes to their binding
            spontMiscarriages.Children[1].SetBinding(Label.TextProperty, new Binding("NoOfSponAbortions"));
            spontMiscarriages.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(spontMiscarriages);

            // Stackview of the texts
            StackLayout multGest = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="multiple gest"
                    },
                    new Label()
                }
            };
            Grid.SetColumn(multGest, 1);
            // Set the textboxes to their binding
            multGest.Children[1].SetBinding(Label.TextProperty, new Binding("MultipleGestation", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            multGest.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(multGest);

            // Stackview of the texts
            StackLayout terminations = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="terminations"
                    },
                    new Label()
                }
            };
            Grid.SetRow(terminations, 1);
            // Set the textboxes to their binding
            terminations.Children[1].SetBinding(Label.TextProperty, "NoOfElecAbortions");
            terminations.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(terminations);

            // Stackview of the texts
            StackLayout pregAfter = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="preg > 42 wks"
                    },
                    new Label()
                }
            };
            Grid.SetRow(pregAfter, 1);
            Grid.SetColumn(pregAfter, 1);
            // Set the textboxes to their binding
            pregAfter.Children[1].SetBinding(Label.TextProperty, new Binding("PregOverWeeks", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            pregAfter.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(pregAfter);

            // Stackview of the texts
            StackLayout atTerm = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="at term"
                    },
                    new Label()
                }
            };
            Grid.SetRow(atTerm, 2);
            // Set the textboxes to their binding
            atTerm.Children[1].SetBinding(Label.TextProperty, "NoOfTerm");
            atTerm.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(atTerm);

            // Stackview of the texts
            StackLayout caesar = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="caesarean section"
                    },
                    new Label()
                }
            };
            Grid.SetRow(caesar, 2);
            Grid.SetColumn(caesar, 1);
            // Set the textboxes to their binding
            caesar.Children[1].SetBinding(Label.TextProperty, new Binding("Caesar", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            caesar.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(caesar);

            // Stackview of the texts
            StackLayout preterm = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="preterm"
                    },
                    new Label()
                }
            };
            Grid.SetRow(preterm, 3);
            // Set the textboxes to their binding
            preterm.Children[1].SetBinding(Label.TextProperty, "NoOfPreTermBabies");
            preterm.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(preterm);

            // Stackview of the texts
            StackLayout instrumentDel = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="instrument deliv."
                    },
                    new Label()
                }
            };
            Grid.SetRow(instrumentDel, 3);
            Grid.SetColumn(instrumentDel, 1);
            // Set the textboxes to their binding
            instrumentDel.Children[1].SetBinding(Label.TextProperty, new Binding("InstrumentDel", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            instrumentDel.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(instrumentDel);

            // Stackview of the texts
            StackLayout stillBirth = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="stillbirths"
                    },
                    new Label()
                }
            };
            Grid.SetRow(stillBirth, 4);
            // Set the textboxes to their binding
            stillBirth.Children[1].SetBinding(Label.TextProperty, "NoOfStillBirths");
            stillBirth.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(stillBirth);

            // Stackview of the texts
            StackLayout vbac = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="vbac"
                    },
                    new Label()
                }
            };
            Grid.SetRow(vbac, 4);
            Grid.SetColumn(vbac, 1);
            // Set the textboxes to their binding
            vbac.Children[1].SetBinding(Label.TextProperty, new Binding("VBAC", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            vbac.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(vbac);

            // Stackview of the texts
            StackLayout deaths = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="neonatal deaths"
                    },
                    new Label()
                }
            };
            Grid.SetRow(deaths, 5);
            // Set the textboxes to their binding
            deaths.Children[1].SetBinding(Label.TextProperty, "NoOfNeonatal");
            deaths.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(deaths);

            // Stackview of the texts
            StackLayout smallBaby = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="small baby (<2500)"
                    },
                    new Label()
                }
            };
            Grid.SetRow(smallBaby, 5);
            Grid.SetColumn(smallBaby, 1);
            // Set the textboxes to their binding
            smallBaby.Children[1].SetBinding(Label.TextProperty, new Binding("SmallBaby", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            smallBaby.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(smallBaby);

            // Stackview of the texts
            StackLayout infection = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="infection"
                    },
                    new Label()
                }
            };
            Grid.SetRow(infection, 6);
            // Set the textboxes to their binding
            infection.Children[1].SetBinding(Label.TextProperty, new Binding("Infection", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            infection.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(infection);

            // Stackview of the texts
            StackLayout largeBaby = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="large baby (>4500)"
                    },
                    new Label()
                }
            };
            Grid.SetRow(largeBaby, 6);
            Grid.SetColumn(largeBaby, 1);
            // Set the textboxes to their binding
            largeBaby.Children[1].SetBinding(Label.TextProperty, new Binding("LargeBaby", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            largeBaby.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(largeBaby);

            // Stackview of the texts
            StackLayout diabetes = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="gest diabetes"
                    },
                    new Label()
                }
            };
            Grid.SetRow(diabetes, 7);
            // Set the textboxes to their binding
            diabetes.Children[1].SetBinding(Label.TextProperty, new Binding("Diabetes", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            diabetes.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(diabetes);

            // Stackview of the texts
            StackLayout pihMild = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="pih - mild"
                    },
                    new Label()
                }
            };
            Grid.SetRow(pihMild, 7);
            Grid.SetColumn(pihMild, 1);
            // Set the textboxes to their binding
            pihMild.Children[1].SetBinding(Label.TextProperty, new Binding("PIHMild", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            pihMild.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(pihMild);

            // Stackview of the texts
            StackLayout congAbnorm = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="cong abnormalities"
                    },
                    new Label()
                }
            };
            Grid.SetRow(congAbnorm, 8);
            // Set the textboxes to their binding
            congAbnorm.Children[1].SetBinding(Label.TextProperty, new Binding("Congenital", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            congAbnorm.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(congAbnorm);

            // Stackview of the texts
            StackLayout pihSevere = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="pih - severe"
                    },
                    new Label()
                }
            };
            Grid.SetRow(pihSevere, 8);
            Grid.SetColumn(pihSevere, 1);
            // Set the textboxes to their binding
            pihSevere.Children[1].SetBinding(Label.TextProperty, new Binding("PIHSevere", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            pihSevere.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(pihSevere);

            // Stackview of the texts
            StackLayout depression = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="depression/psychosis"
                    },
                    new Label()
                }
            };
            Grid.SetRow(depression, 9);
            // Set the textboxes to their binding
            depression.Children[1].SetBinding(Label.TextProperty, new Binding("Depression", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            depression.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(depression);

            // Stackview of the texts
            StackLayout pph = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="pph > 1000mls"
                    },
                    new Label()
                }
            };
            Grid.SetRow(pph, 9);
            Grid.SetColumn(pph, 1);
            // Set the textboxes to their binding
            pph.Children[1].SetBinding(Label.TextProperty, new Binding("PPH", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            pph.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(pph);

            // Stackview of the texts
            StackLayout sensitisation = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    new Label()
                    {
                        Text="Rh Sensitisation/Blood Incomp."
                    },
                    new Label()
                }
            };
            Grid.SetRow(sensitisation, 10);
            Grid.SetColumnSpan(sensitisation, 2);
            // Set the textboxes to their binding
            sensitisation.Children[1].SetBinding(Label.TextProperty, new Binding("RhSensative", converter: (IValueConverter)grid.Resources["intToYesNoConv"]));
            sensitisation.Children[1].SetDynamicResource(StyleProperty, "DetailsLabel");

            // Add it to the grid
            grid.Children.Add(sensitisation);

            // Add the grid to the stacklayout
            stackLayout.Children.Add(grid);

            // Now the page has been populated set it as the content
            Content = stackLayout;
        }
    }
}
