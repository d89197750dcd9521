// Functions the help panel calls in each page (WebBrowserBehavior, through WebBrowser.InvokeScript) once
// the page is loaded. Elements marked with data-lang, data-mode, data-type, data-design, data-distance,
// data-farther, data-minwindow or data-average are shown only when their value is the one the program
// passes; unmarked elements are always shown. Written for the WebBrowser control (old script engine).

function forEachMarked(name, action) {
    var all = document.getElementsByTagName("*");
    for (var i = 0; i < all.length; i++) {
        var value = all[i].getAttribute("data-" + name);
        if (value !== null && value !== "") {
            action(all[i], value);
        }
    }
}

function showOnly(name, values) {
    forEachMarked(name, function (element, value) {
        var shown = false;
        for (var i = 0; i < values.length; i++) {
            if (value === values[i]) {
                shown = true;
            }
        }
        element.style.display = shown ? "" : "none";
    });
    return true;
}

// Language: the two-letter code in capitals ("EN", "FR", ...); a page without that language shows English.
function Display_HTML(language, unused) {
    var found = false;
    forEachMarked("lang", function (element, value) {
        if (value === language) {
            found = true;
        }
    });
    return showOnly("lang", [found ? language : "EN"]);
}

function Display_DIV_mode(modeO1, modeO2, unused) {
    return showOnly("mode", [modeO1, modeO2]);
}

function Display_DIV_type(outputType, unused) {
    return showOnly("type", [outputType]);
}

function Display_DIV_design(diameter, unused) {
    return showOnly("design", [diameter]);
}

function Display_DIV_distance(sensingDistance, unused) {
    return showOnly("distance", [sensingDistance]);
}

function Display_DIV_use_farther_echoes(state, unused) {
    return showOnly("farther", [state]);
}

function Display_DIV_min_window(state, unused) {
    return showOnly("minwindow", [state]);
}

function Display_DIV_average(helpCase, unused) {
    return showOnly("average", [helpCase]);
}

// Menu entries of the tabs the selected sensor has ("ENABLE" / "DISABLE").
function Display_li_menu(teachMethod, noiseDetection, canJ1939) {
    var states = { li_teach: teachMethod, li_noise: noiseDetection, li_can: canJ1939 };
    for (var id in states) {
        var item = document.getElementById(id);
        if (item) {
            item.style.display = states[id] === "DISABLE" ? "none" : "";
        }
    }
    return true;
}

// Called last: shows the menu text once the page has been set up.
function DIV_menu_texte() {
    var menu = document.getElementById("menu");
    if (menu) {
        menu.style.display = "";
    }
    return true;
}
