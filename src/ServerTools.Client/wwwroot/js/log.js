// Scroll functions of the log page; an id that is not rendered does nothing.
function scrollToEnd(id) {
    const element = document.getElementById(id);
    if (element) {
        element.scrollTop = element.scrollHeight;
    }
}

function scrollToStart(id) {
    const element = document.getElementById(id);
    if (element) {
        element.scrollTop = 0;
    }
}
